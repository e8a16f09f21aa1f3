using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// The logic of mill machine ui element. 
    /// Handles machine-specific options
    /// </summary>
    public class MillMachineDetailViewModel : MachineDetailViewModelBase
    {
        #region Constructors


        /// <summary>
        /// Create viewmodel for machine that physiotherapist is adding to concept. Default patient.
        /// </summary>
        /// <param name="parent">Parent viewmodel</param>
        /// <param name="machineID">Machine who this viewmodel represents</param>
        public MillMachineDetailViewModel(TrainingEquipmentViewModel parent, int machineID)
            : this(parent, machineID, 0)
        {
        }


        /// <summary>
        /// Create viewmodel for machine that physiotherapist is adding to concept.
        /// </summary>
        /// <param name="parent">Parent viewmodel</param>
        /// <param name="machineID">Machine who this viewmodel represents</param>
        /// <param name="patientID">Information about patient is used to initialize viewmodel. 0 is default patient </param>
        public MillMachineDetailViewModel(TrainingEquipmentViewModel parent, int machineID, int patientID)
            : base(parent, machineID, patientID)
        {
        }


        /// <summary>
        /// Create viewmodel that is used by physiotherapist when modifying a training concept.
        /// </summary>
        /// <param name="parent">Parent viewmodel</param>
        /// <param name="item">Information about item that is used to initialize the viewmodel</param>
        public MillMachineDetailViewModel(TrainingConceptViewModelBase parent, TrainItemViewModelBase item)
            : base(parent, item)
        {
            
        }

        #endregion

    }
}
