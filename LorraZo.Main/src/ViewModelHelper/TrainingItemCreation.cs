/*
 * Converts a training-item view model into an ITrainingItem model together with its series. Motion
 * items become a MotionTrainingItem with speed settings, and all others become a plain
 * TrainingItem; both are marked Initial with a zero test result. The machine's series type, read from
 * the database once per call, decides which serie class each series view model becomes.
 */
using System;
using System.Text;
using System.Windows.Media.Animation;

using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Business;
using LorraZo.DataAccess;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using LorraZo.Main.ViewModel;
using ActivityState = LorraZo.Model.ActivityState;
using ActivityStateEnum = LorraZo.Model.Enums.ActivityState;

namespace LorraZo.Main.ViewModelHelper
{
    using static LorraZo.Controller.Msg;
    public class TrainingItemCreation
    {
        /// <summary>
        /// Returns null for a null input; otherwise it builds a new item on each call.
        /// </summary>
        public static ITrainingItem CreateTrainingItem(TrainItemViewModelBase item)
        {
            if (item == null)
                return null;

            // Create Motion trainingitem. This trainingitem can contain more specific data.
            ITrainingItem trainingItem;

            if (item is MotionTrainItemViewModel)
            {
                MotionTrainItemViewModel motionItem = item as MotionTrainItemViewModel;

                // Autospeed is the selected value cast to int when autospeed is enabled, and 0
                // when it is disabled.
                trainingItem = new MotionTrainingItem()
                {
                    SpeedMax = motionItem.MaxSpeed,
                    Autospeed = motionItem.AutospeedEnabled ? (int)motionItem.SelectedAutospeedValue : 0,
                    TestResult = 0,
                    ActivityStateID = ActivityState.Convert(ActivityStateEnum.Initial)  // training item is new and active on training card
                };
            }
            else
            {
                trainingItem = new TrainingItem()
                {
                    TestResult = 0,
                    ActivityStateID = ActivityState.Convert(ActivityStateEnum.Initial)  // training item is new and active on training card
                };
            }


            trainingItem.SeqNr = item.SeqNr;
            trainingItem.ExerciseID = item.GetSelectedExerciseID();
            trainingItem.TrainingStageIDEnum = item.SelectedTrainingStageValue;

            trainingItem.Pause = item.SelectedPause;
            trainingItem.ClientCanAdjustEnum = item.SelectedClientCanAdjustValue;

            // The chosen target basis applies only when IsRelativeQ1 is set; otherwise the item is
            // forced to MACHINE_MAX, whatever basis is selected.
            trainingItem.UseTestResultEnum = item.IsRelativeQ1 ? item.SelectedTrainingBaseValue : TrainingTargetBasis.MACHINE_MAX;

            SeriesType type;
            using (UnitOfWork uow = new UnitOfWork())
            {
                // One database lookup per call, made before the loop so that every series of this
                // item uses the same type.
                type = uow.Machines.GetSeriesTypeFromMachine(item.MachineID);
            }

            // Without a series list, the item is returned with no series added.
            if (item.SeriesList != null
                && item.SeriesList.SeriesList != null)
            {
                IFavSerie serie;

                foreach (SeriesViewModelBase series in item.SeriesList.SeriesList)
                {
                    switch (type)
                    {
                        case SeriesType.SERIES_STRENGTH:
                            serie = new StrengthSerie();
                            break;
                        case SeriesType.SERIES_CARDIO:
                            serie = new CardioSerie();
                            break;
                        case SeriesType.SERIES_MILL:
                            // Mill and motion series also carry the angle value taken from the
                            // matching series view model.
                            serie = new MillSerie() { TargetAngle = (series as MillSeriesViewModel).AngleValue };
                            break;
                        case SeriesType.SERIES_MOTION:
                            serie = new MotionSerie() { TargetAngle = (series as MotionSeriesViewModel).AngleValue };
                            break;
                        default:
                            serie = null;
                            break;
                    }

                    // SeqNr and both targets are copied only when a serie was created for the
                    // machine's type.
                    if (serie != null)
                    {
                        serie.SeqNr = series.SeriesNr;
                        serie.Target1 = series.Quantity1Value;
                        serie.Target2 = series.Quantity2Value;
                    }

                    trainingItem.AddSeries(serie);
                }
            }
            
            return trainingItem;
        }

    }
}
