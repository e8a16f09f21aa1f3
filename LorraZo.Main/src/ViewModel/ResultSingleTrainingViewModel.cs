/*
 * Builds the result view for one finished training. It loads the training's items in order and
 * wraps each in a detail object matching the exercise's series type. The wrappers are then sorted
 * into warm-up, main and cool-down lists. All loading happens once in the constructor, and the
 * three lists are then exposed by reference for binding.
 */
#region << Using >>

using System;
using System.Collections.Generic;

using LorraZo.Model;
using LorraZo.Business;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;

#endregion << Using >>

namespace LorraZo.Main.ViewModel
{
    public class ResultSingleTrainingViewModel : ViewModelBase
    {
        #region << Fields >>

        Training _dbTraining;

        List<IResultTrainingItemDetail> _warmupItems;
        List<IResultTrainingItemDetail> _trainingItems;
        List<IResultTrainingItemDetail> _cooldownItems;

        #endregion

        #region << constructor >>

        public ResultSingleTrainingViewModel(int patientID, Training dbTraining)
        {
            _dbTraining = dbTraining;
            // The lists are created before loading, so the properties never return null, even when
            // the training is null or loading fails.
            _warmupItems = new List<IResultTrainingItemDetail>();
            _trainingItems = new List<IResultTrainingItemDetail>();
            _cooldownItems = new List<IResultTrainingItemDetail>();

            InitialiseResultTrainingItems(patientID);
        }
         
        #endregion

        #region << member functions >>

        void InitialiseResultTrainingItems(int patientID)
        {
            // A null training leaves all three lists empty.
            if (_dbTraining == null)
                return;

            try
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // get all training items: warmup, main, cooldown
                    List<ITrainingItem> trainItems = uow.Trainings.GetOrderedTrainItems(_dbTraining.TrainingID);
                    // A null result from the repository also leaves the lists empty.
                    if (trainItems == null)
                        return;

                    // Items are appended in the repository's order, so each stage list keeps the
                    // training's sequence.
                    foreach (var item in trainItems)
                    {
                        // Each item's series type is looked up through its exercise and decides
                        // which detail class builds its results for the patient.
                        var seriesType = uow.Machines.GetSeriesTypeFromExercise(item.ExerciseID);
                        IResultTrainingItemDetail resultItem;
                        switch (seriesType)
                        {
                            case Model.Enums.SeriesType.SERIES_STRENGTH:
                                resultItem = new StrengthResultTrainingItemDetail(item, patientID);
                                break;
                            case Model.Enums.SeriesType.SERIES_CARDIO:
                                resultItem = new CardioResultTrainingItemDetail(item, patientID);
                                break;
                            case Model.Enums.SeriesType.SERIES_MILL:
                                resultItem = new MillResultTrainingItemDetail(item, patientID);
                                break;
                            case Model.Enums.SeriesType.SERIES_MOTION:
                                resultItem = new MotionResultTrainingItemDetail(item, patientID);
                                break;
                            // An unknown series type produces no wrapper, so that item is skipped
                            // silently.
                            default:
                                resultItem = null;
                                break;

                        }

                        if (resultItem != null)
                        {
                            switch (item.TrainingStageIDEnum)
                            {
                                case Model.Enums.TrainStage.WARMING_UP:
                                    _warmupItems.Add(resultItem); 
                                    break;
                                case Model.Enums.TrainStage.TRAIN_POWER:
                                    _trainingItems.Add(resultItem); 
                                    break;
                                case Model.Enums.TrainStage.COOLING_DOWN:
                                    _cooldownItems.Add(resultItem); 
                                    break;
                                // Items with any other stage are treated as main exercises rather
                                // than dropped.
                                default:
                                    _trainingItems.Add(resultItem); 
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged and swallowed. Items added before the failure stay in
                // the lists, so a view may show a partial training.
                ErrorLogFile.LogException(exc);
            }
        }

        #endregion << member functions >>

        #region << Properties >>

        public List<IResultTrainingItemDetail> WarmupItems
        {
            get { return _warmupItems; }
        }

        public List<IResultTrainingItemDetail> TrainingItems
        {
            get { return _trainingItems; }
        }

        public List<IResultTrainingItemDetail> CooldownItems
        {
            get { return _cooldownItems; }
        }

        #endregion << Properties >>

    }
}
