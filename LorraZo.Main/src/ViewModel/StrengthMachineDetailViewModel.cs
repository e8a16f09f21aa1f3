using LorraZo.DataAccess.Repositories;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Strength protocols.
    /// </summary>
    public class StrengthMachineDetailViewModel : MachineDetailViewModelBase
    {

        #region CONSTRUCTORS, INITIALISATION, DISPOSING

        //########################################################
        public StrengthMachineDetailViewModel(TrainingEquipmentViewModel parent, int machineID) :
                                              this(parent, machineID, 0)
        { }


        //########################################################
        public StrengthMachineDetailViewModel(TrainingEquipmentViewModel parent, int machineID, int patientID) :
                                              base(parent, machineID, patientID)
        { }



        //########################################################
        public StrengthMachineDetailViewModel(TrainingConceptViewModelBase parent, TrainItemViewModelBase item) :
                                              base(parent, item)
        {            
        }

        #endregion

        
    }
}
