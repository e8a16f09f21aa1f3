/*
 * Gives strength exercises their own item view model type. Every constructor passes its arguments
 * straight to TrainItemViewModelBase and adds no state or behaviour, so all construction paths are
 * those of the base class: from a favourite exercise, from another item, from a machine detail, or
 * from a strength protocol.
 */
using System;
using LorraZo.Model;
using LorraZo.StringResource;
using static LorraZo.Model.Enums;


namespace LorraZo.Main.ViewModel
{
    public class StrengthTrainItemViewModel : TrainItemViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Chains to the three-argument constructor with a patient ID of 0.
        /// </summary>
        public StrengthTrainItemViewModel(IContainerTrainingItem parent, ITrainingItem favExercise)
            : this(parent, favExercise, 0) { }  //patientID == 0 if unknown

        public StrengthTrainItemViewModel(IContainerTrainingItem parent, ITrainingItem favExercise, Int32 patientID)
            : base(parent, favExercise, patientID) { }

        //call this also from tests in ResultsBoard when creating TestItems from a TestResult-record
        public StrengthTrainItemViewModel(TrainingConceptViewModelBase parent, Int32 seqNr, TrainItemViewModelBase item)
            : base(parent, seqNr, item) { }

        //call this also from TestingConcepts: old TrainItemVMs are passed as Machines only! find Proto via EID
        //--> this constructor shoud never called .... Proto always delivered
        public StrengthTrainItemViewModel(TrainingConceptViewModelBase parent, Int32 seqNr, MachineDetailViewModelBase item)
            : base(parent, seqNr, item) { }

        //call as strength-itemVM from createTemplateTrainingProtocol -> protocol-record
        public StrengthTrainItemViewModel(TrainingConceptViewModelBase parent, Int32 seqNr, ProtocolStrengthDetailVM protocol, Int32 exerID,
                                                                                                TrainStage trainingStage, Int32 patientID)
            : base(parent, seqNr, protocol, exerID, trainingStage, patientID) { } //gets called only with stage == operational !

        #endregion Constructor


    }
}
