/*
 * Turns stored test and training results into display text. String_MilltestResult formats one
 * treadmill test record and derives a completion status from the exercise, the heart rate, the
 * completion flag and the manual flag. MotionResultTrainingItemDetail works in two stages. In one
 * unit of work it loads an active item's exercise and its ordered motion series, wrapping each
 * series as String_MotionSeries. In a second unit of work it builds column headers and visibility
 * flags from the exercise's primary and secondary quantities and from the user's list of excluded
 * quantities.
 */
using System;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using LorraZo.Common;
using LorraZo.Controller;
using LorraZo.Common.Utilities;
using System.Collections.Generic;
using LorraZo.Business;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    public class String_MilltestResult
    {
        // Constructor
        public String_MilltestResult(MilltestResult _mill)
        {
            // Any nonzero TestComplete value counts as complete.
            this.TestComplete = _mill.TestComplete == 0 ? false : true;

            this.Hr = _mill.Hr.ToString();
            // Speed is formatted with precision 1 and distance with precision 2, as
            // ConvertToDisplay applies them to the stored integers.
            this.Speed = ConvertToDisplay.IntWithPrecisionToString(_mill.Speed, 1);
            this.Duration = ConvertToDisplay.SecondsToTimeString(_mill.Duration);
            this.Work = ConvertToDisplay.kJOrKcalToString(_mill.Work, 1);
            this.Distance = ConvertToDisplay.IntWithPrecisionToString(_mill.Distance, 2);
            this.FitnessIndex = _mill.FitnessIndex.ToString();

            // For MILL_UKK, a heart rate of 0 means Aborted. Otherwise TestComplete 0 means
            // ALMOST_OK and anything else means OK. For example, Hr 120 with
            // TestComplete 0 gives ALMOST_OK. For MILL_CONCONI, only TestComplete matters. Other
            // exercise IDs leave TestStatus at its default value.
            switch ((CardioTestID)_mill.ExerciseID)
            {
                case CardioTestID.MILL_UKK:
                    if (_mill.Hr == 0)
                    {
                        TestStatus = TestCompleteStatus.NOT_OK;    // min. value not reached - test aborted
                    }
                    else if (_mill.TestComplete == 0)
                    {
                        TestStatus = TestCompleteStatus.ALMOST_OK; // min. value reached - test not accomplished
                    }
                    else
                    {
                        TestStatus = TestCompleteStatus.OK;    // max. value reached - test accomplished
                    }
                    break;
                case CardioTestID.MILL_CONCONI:
                    if (_mill.TestComplete == 0)
                    {
                        TestStatus = TestCompleteStatus.NOT_OK;    // max. value not reached - test aborted
                    }
                    else
                    {
                        TestStatus = TestCompleteStatus.OK;    // max. value reached - test accomplished
                    }
                    break;
                default:
                    break;
            }
            // A manual flag above zero overrides whatever status was set above, for every exercise
            // ID.
            if (_mill.Manual > 0)
            {
                TestStatus = TestCompleteStatus.MANUAL;    // manual changed - test result not recognized
            }
        }

        public bool TestComplete { get; set; }
        public string Hr { get; set; }
        public string Speed { get; set; }
        public string Duration { get; set; }
        public string Work { get; set; }
        public string Distance { get; set; }
        public string FitnessIndex { get; set; }
        public TestCompleteStatus TestStatus { get; set; }
    }

    public class MotionResultTrainingItemDetail : IResultTrainingItemDetail
    {
        // ctor
        public MotionResultTrainingItemDetail(ITrainingItem dbItem, int patientID)
        {
            // A non-active item returns at once. The name and results stay null and every
            // visibility flag stays false.
            if (!(dbItem is IActiveTrainingItem))
            {
                return;
            }
            List<IFavSerie> dbSeries;
            QuantityID primary, secondary;
            int machineID;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                // The display name is fetched before the exercise lookup, so it is kept even when
                // the exercise is missing.
                _resultTrainingItemName = unitOfWork.Exercises.GetExerciseDisplayName(dbItem.ExerciseID);
                
                // specific training series params - by exercise
                Exercise exer;
                unitOfWork.Exercises.GetByPrimaryKey(dbItem.ExerciseID, out exer);
                // A missing exercise returns with the name set but the results list and all
                // headers null.
                if (exer == null)
                {
                    return;
                }
                // The primary and secondary quantities are copied out here because the header
                // setup after this unit of work is closed depends on them.
                primary = exer.QuantityPrimaryEnum;
                secondary = exer.QuantitySecondaryEnum;
                machineID = exer.MachineID;

                // Fetches the item's series in order, limited to motion series, so the result rows
                // follow that order.
                unitOfWork.Trainings.GetOrderedSeriesList(dbItem.TrainingItemID, SeriesType.SERIES_MOTION, out dbSeries);
            }

            // The linked test result ID is passed to each series only when the item's targets are
            // based on a result test. Otherwise every series gets 0.
            int resultTestID = dbItem.UseTestResultEnum == TrainingTargetBasis.TEST_RESULT && dbItem is IActiveTrainingItem
                ? (dbItem as IActiveTrainingItem).TestResult : 0;

            _results = new List<String_MotionSeries>();
            String_MotionSeries seriesItem;
            if (dbSeries != null)
            {
                foreach (IFavSerie serie in dbSeries)
                {
                    seriesItem = new String_MotionSeries(
                        serie as MotionSerie, resultTestID,
                        machineID, primary, secondary);
                    // One display row per stored series, in the same order. A null series list
                    // leaves the results empty rather than null.
                    _results.Add(seriesItem);
                }
            }

            // init visibility
            IsDistanceVisible = false;
            IsDurationVisible = false;
            IsWorkVisible = false;
            IsSpeedVisible = false;
            IsHrMeasureVisible = false;

            // The five optional column flags above start hidden; the quantity switches below turn
            // on only the ones that apply.
            using (UnitOfWork uow = new UnitOfWork())
            {
                SeqNrName = Strings.Label_Nr;
                // A primary of hr gives target and value headers in hr and shows the extra
                // hr-percent column. A primary of HR_MAX_PERC gives headers in percent, and the
                // Speed column carries the absolute hr header. Any other primary leaves the first
                // target and value headers null.
                switch (primary)
                {
                    case QuantityID.HR_BPM:
                        Target1Name = Strings.Quantity_Target + " " + uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM);
                        Value1Name = uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM);
                        HrMeasureName = uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_MAX_PERC);
                        IsHrMeasureVisible = true;
                        break;
                    case QuantityID.HR_MAX_PERC:
                        Target1Name = Strings.Quantity_Target + " " + uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_MAX_PERC);
                        Value1Name = uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_MAX_PERC);
                        SpeedName = uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM);
                        IsSpeedVisible = true;
                        break;
                    default:
                        break;
                }
                // The user's chosen work unit sets the work header. It is also used for the second
                // target and value when the secondary quantity is work.
                QuantityID unitWork = uow.UserSettings.GetUnitWork();
                WorkName = uow.Quantities.GetNameAndUnit_2lines(unitWork);
                DistanceName = uow.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_M);
                DurationName = uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S);
                // The secondary quantity becomes the second target and value column, and the other
                // two of distance, duration and work become visible. For example, a secondary of
                // duration shows distance and work, while duration appears only as the value
                // column.
                switch (secondary)
                {
                    case QuantityID.WORK_KCAL:
                        Target2Name = Strings.Quantity_Target + " " + uow.Quantities.GetNameAndUnit_2lines(unitWork);
                        Value2Name = uow.Quantities.GetNameAndUnit_2lines(unitWork);
                        IsDistanceVisible = true;
                        IsDurationVisible = true;
                        break;
                    case QuantityID.TIME_S:
                        Target2Name = Strings.Quantity_Target + " " + uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S);
                        Value2Name = uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S);
                        IsDistanceVisible = true;
                        IsWorkVisible = true;
                        break;
                    case QuantityID.DIST_M:
                        Target2Name = Strings.Quantity_Target + " " + uow.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_M);
                        Value2Name = uow.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_M);
                        IsWorkVisible = true;
                        IsDurationVisible = true;
                        break;
                    default:
                        break;
                }
                TargetAngleName = Strings.Quantity_Target + " " + uow.Quantities.GetNameAndUnit_2lines(QuantityID.ANGLE_PERC);
                AngleName = uow.Quantities.GetNameAndUnit_2lines(QuantityID.ANGLE_PERC);
                
                // secondary parameters exception list
                var excludedMotionExercises = uow.UserSettings.GetExcludedMotionTrainingQuanIDs();

                QuantityID q;
                q = QuantityID.V_AVG_KMH;
                IsAvgSpeedVisible = !excludedMotionExercises.Contains(q);
                AvgSpeedName = uow.Quantities.GetNameAndUnit_2lines(q);

                q = QuantityID.PACE_MIN_KM;
                IsPaceVisible = !excludedMotionExercises.Contains(q);
                PaceName = uow.Quantities.GetNameAndUnit_2lines(q);

                q = QuantityID.MET;
                IsMETVisible = !excludedMotionExercises.Contains(q);
                METName = uow.Quantities.GetNameAndUnit_2lines(q);

                q = QuantityID.POWER_W;
                IsPowerVisible = !excludedMotionExercises.Contains(q);
                PowerName = uow.Quantities.GetNameAndUnit_2lines(q);

                q = QuantityID.VO2_KG;
                IsVO2Visible = !excludedMotionExercises.Contains(q);
                VO2Name = uow.Quantities.GetNameAndUnit_2lines(q);

                q = QuantityID.HR_MIN;
                IsHrMinVisible = !excludedMotionExercises.Contains(q);
                HrMinName = uow.Quantities.GetNameAndUnit_2lines(q);
                
                q = QuantityID.HR_MAX;
                IsHrMaxVisible = !excludedMotionExercises.Contains(q);
                HrMaxName = uow.Quantities.GetNameAndUnit_2lines(q);
                
                q = QuantityID.HR_AVG;
                IsHrAvgVisible = !excludedMotionExercises.Contains(q);
                HrAvgName = uow.Quantities.GetNameAndUnit_2lines(q);
                    
                q = QuantityID.GAIT_M_S;
                IsGaitVisible = !excludedMotionExercises.Contains(q);
                GaitName = uow.Quantities.GetNameAndUnit_2lines(q);
                
                q = QuantityID.ONE_MIN_AVG;
                IsOneMinAvgVisible = !excludedMotionExercises.Contains(q);
                OneMinAvgName = uow.Quantities.GetNameAndUnit_2lines(q);
            }
        }

        // properties
        #region public properties
        public string ResultTrainingItemName {
            // Null when the constructor returned before loading.
            get { return _resultTrainingItemName; }
        }
        public List<String_MotionSeries> ResultSeriesItems {
            // Null when the constructor returned early, and empty when the item had no series.
            get { return _results; }
        }
        public bool IsDistanceVisible { get; set; }
        public bool IsDurationVisible { get; set; }
        public bool IsWorkVisible { get; set; }
        public bool IsSpeedVisible { get; set; }
        public bool IsHrMeasureVisible { get; set; }
        public bool IsAvgSpeedVisible { get; set; }
        public bool IsPaceVisible { get; set; }
        public bool IsMETVisible { get; set; }
        public bool IsPowerVisible { get; set; }
        public bool IsVO2Visible { get; set; }
        public bool IsHrMinVisible { get; set; }
        public bool IsHrMaxVisible { get; set; }
        public bool IsHrAvgVisible { get; set; }
        public bool IsGaitVisible { get; set; }
        public bool IsOneMinAvgVisible { get; set; }
        public string SeqNrName { get; set; }
        public string Target1Name { get; set; }
        public string Target2Name { get; set; }
        public string TargetAngleName { get; set; }
        public string Value1Name { get; set; }
        public string Value2Name { get; set; }
        public string AngleName { get; set; }
        public string DistanceName { get; set; }
        public string DurationName { get; set; }
        public string WorkName { get; set; }
        public string SpeedName { get; set; }
        public string HrMeasureName { get; set; }
        public string AvgSpeedName { get; set; }
        public string PaceName { get; set; }
        public string METName { get; set; }
        public string PowerName { get; set; }
        public string VO2Name { get; set; }
        public string HrMinName { get; set; }
        public string HrMaxName { get; set; }
        public string HrAvgName { get; set; }
        public string GaitName { get; set; }
        public string OneMinAvgName { get; set; }
        #endregion // public properties

        #region private fields
        string _resultTrainingItemName;
        List<String_MotionSeries> _results;
        #endregion // private fields
    }


}
