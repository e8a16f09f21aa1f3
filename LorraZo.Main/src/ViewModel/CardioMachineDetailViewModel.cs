/*
 * Cardio machine detail view model that adds no behaviour of its own. Each constructor only
 * forwards to MachineDetailViewModelBase, so all detail logic lives in the base class.
 */
namespace LorraZo.Main.ViewModel
{
    public class CardioMachineDetailViewModel : MachineDetailViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Chains to the three-argument constructor and passes patient ID 0.
        /// </summary>
        public CardioMachineDetailViewModel(TrainingEquipmentViewModel parent, int machineID)
            : this(parent, machineID, 0)
        {
        }

        public CardioMachineDetailViewModel(TrainingEquipmentViewModel parent, int machineID, int patientID)
            : base(parent, machineID, patientID)
        {
        }

        public CardioMachineDetailViewModel(TrainingConceptViewModelBase parent, TrainItemViewModelBase item)
            : base(parent, item)
        {
        }

        #endregion // Constructor
    }
}
