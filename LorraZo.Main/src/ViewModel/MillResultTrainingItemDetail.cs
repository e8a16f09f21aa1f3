/*
 * Prepares a mill training item for result display: its exercise name, one display row per ordered
 * mill series, and the column labels with their units. The constructor reads the exercise and its
 * series in one UnitOfWork. It builds a String_MillSeries for each series from the exercise's
 * primary and secondary quantities, its machine and the optional test result. It then opens a
 * second UnitOfWork for the labels, where the primary quantity decides whether the extra column
 * shows speed or heart rate.
 */
using System;
using System.Collections.Generic;

using LorraZo.Model;
using LorraZo.Common.HelperFunctions;
using LorraZo.StringResource;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using LorraZo.DataAccess.Repositories;

namespace LorraZo.Main.ViewModel
{
    public class MillResultTrainingItemDetail : IResultTrainingItemDetail
    {
        #region Data members
        private string _resultTrainingItemName;
        private List<String_MillSeries> _results;
        #endregion // Data members

        public MillResultTrainingItemDetail(ITrainingItem dbItem, int patientID)
        {
            // Make Sure It Has ActiveLinkedExercise, Can't Do Anything Without This Link
            if (dbItem is IActiveTrainingItem == false)
            {
                // Leaves the name, the results and all labels null, so the view gets an empty
                // detail.
                return;
            }

            List<IFavSerie> dbSeries;
            QuantityID unitUsedQuantityID1;
            QuantityID unitUsedQuantityID2;
            int machineID;

            // Calculate The Result.Begin
            // Get Values That Are Needed For Calculation Of Results
            using (UnitOfWork uow = new UnitOfWork())
            {
                _resultTrainingItemName = uow.Exercises.GetExerciseDisplayName(dbItem.ExerciseID);

                Exercise exercise;
                uow.Exercises.GetByPrimaryKey(dbItem.ExerciseID, out exercise);
                if (exercise == null)
                {
                    // The display name is already set, but the result list and labels stay null
                    // when the exercise is missing.
                    return;
                }

                unitUsedQuantityID1 = exercise.QuantityPrimaryEnum;
                unitUsedQuantityID2 = exercise.QuantitySecondaryEnum;
                machineID = exercise.MachineID;

                uow.Trainings.GetOrderedSeriesList(dbItem.TrainingItemID, SeriesType.SERIES_MILL, out dbSeries);
            }

            // Example: with UseTestResultEnum set to TestResult and a stored TestResult of 120,
            // every series receives 120; any other basis passes 0.
            int testResultValue =
                (dbItem.UseTestResultEnum == TrainingTargetBasis.TEST_RESULT)
                && (dbItem is IActiveTrainingItem)
                    ? (dbItem as IActiveTrainingItem).TestResult
                    : 0;

            _results = new List<String_MillSeries>();
            if (dbSeries != null)
            {
                foreach (var dbSerie in dbSeries)
                {
                    // Each series is cast with as, so a series that is not a MillSerie is passed
                    // on as null.
                    String_MillSeries result = new String_MillSeries(dbSerie as MillSerie, testResultValue, machineID, unitUsedQuantityID1, unitUsedQuantityID2);
                    _results.Add(result);
                }
            }

            IsSpeedVisible = false;
            IsHrMeasureVisible = false;

            // Get the String Members For the HR Meter
            using(var uow = new UnitOfWork())
            {
                // Make The Values Names (labels)
                SeqNrName = Strings.Label_Nr;

                // At most one of the speed and heart-rate columns becomes visible. A speed-based
                // exercise shows measured heart rate, and a heart-rate-based one shows speed. Any
                // other primary quantity leaves both hidden and leaves Target1Name and Value1Name
                // null.
                switch(unitUsedQuantityID1)
                {
                    case QuantityID.V_KMH:
                        Target1Name = Strings.Quantity_Target + " " + uow.Quantities.GetNameAndUnit_2lines(QuantityID.V_KMH);
                        Value1Name = uow.Quantities.GetNameAndUnit_2lines(QuantityID.V_KMH);
                        HrMeasureName = uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM);
                        IsHrMeasureVisible = true;
                        break;
                    case QuantityID.HR_BPM:
                        Target1Name = Strings.Quantity_Target + " " + uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM);
                        Value1Name = uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM);
                        SpeedName = uow.Quantities.GetNameAndUnit_2lines(QuantityID.V_KMH);
                        IsSpeedVisible = true;
                        break;
                }

                // The second target and value are always labelled as time, whatever the exercise's
                // secondary quantity is.
                Target2Name = Strings.Quantity_Target + " " + uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S);
                Value2Name = uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S);
                TargetAngleName = Strings.Quantity_Target + " " + uow.Quantities.GetNameAndUnit_2lines(QuantityID.ANGLE_PERC);
                AngleName = uow.Quantities.GetNameAndUnit_2lines(QuantityID.ANGLE_PERC);

                // Work is labelled in the unit chosen in the user settings, not in a fixed
                // quantity.
                QuantityID workQuantity = uow.UserSettings.GetUnitWork();
                WorkName = uow.Quantities.GetNameAndUnit_2lines(workQuantity);
                DistanceName = uow.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_KM);
                }
        }

        public string ResultTrainingItemName { get { return _resultTrainingItemName; } }
        public List<String_MillSeries> ResultSeriesItems { get { return _results; } }

        public bool IsSpeedVisible { get; set; }
        public bool IsHrMeasureVisible { get; set; }

        public string SeqNrName { get; set; }
        public string Target1Name { get; set; }
        public string Target2Name { get; set; }
        public string TargetAngleName { get; set; }

        public string Value1Name { get; set; }
        public string Value2Name { get; set; }
        public string AngleName { get; set; }
        public string SpeedName { get; set; }
        public string HrMeasureName { get; set; }

        public string DistanceName { get; set; }
        public string WorkName { get; set; }
    }
}
