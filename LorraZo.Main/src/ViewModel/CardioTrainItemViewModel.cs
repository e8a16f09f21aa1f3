/*
 * Adds no behaviour of its own: every constructor forwards its arguments unchanged to the matching
 * base constructor, so all building of the cardio item happens in TrainItemViewModelBase.
 */
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    public class CardioTrainItemViewModel : TrainItemViewModelBase
    {
        /// <summary>
        /// Chains to the three-argument constructor with a patient ID of zero, so callers without a
        /// patient take the same base path.
        /// </summary>
        public CardioTrainItemViewModel(IContainerTrainingItem parent, ITrainingItem favExercise) : this(parent, favExercise, 0)
        {

        }


        public CardioTrainItemViewModel(IContainerTrainingItem parent, ITrainingItem favExercise, int patientID) : base(parent, favExercise, patientID)
        {            
        }

        /// <summary>
        /// The sequence number and source item reach the base unchanged.
        /// </summary>
        public CardioTrainItemViewModel(TrainingConceptViewModelBase parent  , int seqNr, TrainItemViewModelBase item) : base(parent,  seqNr, item)
        {
        }

        /// <summary>
        /// Same forwarding as above, but the base receives machine details instead of another item.
        /// </summary>
        public CardioTrainItemViewModel(TrainingConceptViewModelBase parent,  int seqNr, MachineDetailViewModelBase item) : base(parent, seqNr, item)
        {
        }

        public CardioTrainItemViewModel(TrainingConceptViewModelBase parent,  int seqNr, ProtocolCardioDetailVM protocol, int exerID, TrainStage trainingStage, int patientID) : 
            base(parent,  seqNr, protocol, exerID, trainingStage, patientID)
        {
        }


    }
}
