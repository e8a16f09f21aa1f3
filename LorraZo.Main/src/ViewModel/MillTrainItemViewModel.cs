/*
 * Represents a training-program item for a Mill-series machine. It adds no settings of its own:
 * every constructor passes its arguments straight to TrainItemViewModelBase. The item can come
 * from a saved favourite, from another item or a machine detail sheet, or from a cardio protocol.
 */
using System.Windows;

using LorraZo.Common.HelperFunctions;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using LorraZo.Business;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class MillTrainItemViewModel: TrainItemViewModelBase
    {
        #region Init Members
        /// <summary>
        /// Without a patient, the item is built for patient 0.
        /// </summary>
        public MillTrainItemViewModel(IContainerTrainingItem parent, ITrainingItem favExercise)
            :this(parent, favExercise, 0)
        {
        }

        public MillTrainItemViewModel(IContainerTrainingItem parent, ITrainingItem favExercise, int patientID)
            : base(parent, favExercise, patientID)
        {
        }

        /// <summary>
        /// Copying from another item or a detail sheet keeps only what the base class copies.
        /// </summary>
        public MillTrainItemViewModel(TrainingConceptViewModelBase parent, int seqNr, TrainItemViewModelBase item)
            :base(parent, seqNr, item)
        {
        }

        public MillTrainItemViewModel(TrainingConceptViewModelBase parent, int seqNr, MachineDetailViewModelBase item)
            :base(parent, seqNr, item)
        {
        }

        //if protocol exercise protocols 'train_stage'
        //may be set to for example 'high_intensity_training'
        //seqNr is the is the sequence number of the horizontal exercise display
        public MillTrainItemViewModel(TrainingConceptViewModelBase parent, int seqNr,
            ProtocolCardioDetailVM protocol, int exerID, TrainStage trainingStage, int patientID)
            : base(parent, seqNr, protocol, exerID, trainingStage, patientID)
        {
        }

        #endregion //Init Members
    }
}
