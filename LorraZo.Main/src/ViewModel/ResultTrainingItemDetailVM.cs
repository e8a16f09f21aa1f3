/*
 * Turns stored training results into display strings for the results screens. Strength-test values
 * are formatted with the exercise's precision and given a completion status. A cardio training
 * item yields its series plus the column headings for its results table. The cardio constructor
 * reads the exercise, its machine and the ordered series inside one unit of work, then builds one
 * String_CardioSeries per series. It then opens a second unit of work to choose headings and
 * visibility flags from the exercise's primary and secondary quantities and the machine group.
 * Everything is fixed at construction; afterwards the properties are only read.
 */
using System.Collections.Generic;

using LorraZo.DataAccess.Repositories;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using LorraZo.StringResource;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    public class String_StrengthtestResult
    {
        public String_StrengthtestResult(StrengthtestResult strength)
        {
            // Resistance and OneRM share one precision, looked up by exercise, so both show the
            // same number of decimals for a given exercise.
            int p = ConvertToDisplay.GetStrengthTestPrecision(strength.ExerciseID);

            Reps = strength.Reps.ToString();
            Duration = ConvertToDisplay.SecondsToTimeString(strength.Duration);
            Resistance = ConvertToDisplay.IntWithPrecisionToString(strength.Resistance, p);
            OneRM = ConvertToDisplay.IntWithPrecisionToString(strength.OneRM, p);

            // The status checks run in order and the last match wins. A OneRM of 0 or less gives
            // Invalid, but a positive Manual overrides it: for example, OneRM 0 with Manual 1 ends
            // as Manual.
            TestStatus = TestCompleteStatus.OK;
            if (strength.OneRM <= 0)
                TestStatus = TestCompleteStatus.NOT_OK;
            if (strength.Manual > 0)
                TestStatus = TestCompleteStatus.MANUAL;
        }

        public string Reps { get; set; }

        public string Duration { get; set; }

        public string Resistance { get; set; }

        public string OneRM { get; set; }

        public TestCompleteStatus TestStatus { get; set; }
    }

    public class CardioResultTrainingItemDetail : IResultTrainingItemDetail
    {
        #region Member cariables

        private string _resultTrainingItemName;
        private List<String_CardioSeries> _results;

        #endregion // Member cariables	
        /// <summary>
        /// Without an active training item the constructor returns at once, leaving the name, the
        /// series list and every heading null. A missing exercise returns after only the display
        /// name has been set.
        /// </summary>
        public CardioResultTrainingItemDetail(ITrainingItem dbItem, int patientID)
        {
            if (!(dbItem is IActiveTrainingItem))
                return;

            // These locals carry the data out of the first unit of work, so that it can be
            // disposed before the series are built.
            List<IFavSerie> seriesList;
            QuantityID q1, q2;
            int machineID;
            QuantityID distanceQuantityID;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                _resultTrainingItemName = unitOfWork.Exercises.GetExerciseDisplayName(dbItem.ExerciseID);

                Exercise exercise;
                unitOfWork.Exercises.GetByPrimaryKey(dbItem.ExerciseID, out exercise);
                if (exercise == null)
                    return;
                q1 = exercise.QuantityPrimaryEnum;
                q2 = exercise.QuantitySecondaryEnum;
                machineID = exercise.MachineID;
                distanceQuantityID = unitOfWork.Machines.GetDistanceQuanID(machineID);
                unitOfWork.Trainings.GetOrderedSeriesList(dbItem.TrainingItemID, SeriesType.SERIES_CARDIO, out seriesList);
            } // using unitOfWork

            // Each series receives the item's test result as its target only when the target basis
            // is Test; otherwise every series gets 0.
            int trgVal = 0;
            if (dbItem.UseTestResultEnum == TrainingTargetBasis.TEST_RESULT && dbItem is IActiveTrainingItem)
                trgVal = (dbItem as IActiveTrainingItem).TestResult;

            _results = new List<String_CardioSeries>();
            // A null series list leaves an empty result list rather than a null one.
            if (seriesList != null)
            {
                String_CardioSeries ser;
                foreach (IFavSerie s in seriesList)
                {
                    ser = new String_CardioSeries(s as CardioSerie, trgVal, machineID, q1, q2);
                    _results.Add(ser);
                }
            }

            // All three optional columns start hidden, so only the branch matched below turns one
            // on.
            IsDistanceVisible = false;
            IsDurationVisible = false;
            IsPowerLevelVisible = false;

            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                SeqNrName = Strings.Label_Nr;
                // The primary quantity chooses the first target and value headings; each level
                // quantity reuses its own name and unit. For HRMax, the power-level column is
                // named after the machine group: Level for ergometers and ROWING_LEVEL for rowing
                // machines. That column is made visible even for other groups, which leave its
                // name null. HR_MAX_PERC and any unlisted quantity leave the first headings null.
                switch (q1)
                {
                    case QuantityID.CROSSTRAINER_LEVEL:
                        Target1Name = Strings.Quantity_Target + " " + unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.CROSSTRAINER_LEVEL);
                        Value1Name = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.CROSSTRAINER_LEVEL);
                        break;
                    case QuantityID.LEVEL:
                        Target1Name = Strings.Quantity_Target + " " + unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.LEVEL);
                        Value1Name = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.LEVEL);
                        break;
                    case QuantityID.ROWING_LEVEL:
                        Target1Name = Strings.Quantity_Target + " " + unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.ROWING_LEVEL);
                        Value1Name = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.ROWING_LEVEL);
                        break;
                    case QuantityID.HR_BPM:
                        Target1Name = Strings.Quantity_Target + " " + unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM);
                        Value1Name = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM);
                        if (MachineLibrary.GetJalroRoMachineGroup(machineID) == JalroRoMachineGroup.FIETSGROUP)
                            PowerLevelName = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.LEVEL);
                        else if (MachineLibrary.GetJalroRoMachineGroup(machineID) == JalroRoMachineGroup.STAPGROUP)
                            PowerLevelName = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.ROWING_LEVEL);
                        IsPowerLevelVisible = true;
                        break;
                    case QuantityID.HR_MAX_PERC:
                        break;
                }
                // The secondary quantity chooses the second headings. Distance also shows a
                // distance column, named after the machine's own distance quantity. Calorie and
                // Work share one branch that fills the second headings and shows the duration
                // column. Duration and unlisted values add nothing.
                switch (q2)
                {
                    case QuantityID.DIST_KM:
                        Target2Name = Strings.Quantity_Target + " " + unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_KM);
                        Value2Name = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_KM);
                        DistanceName = unitOfWork.Quantities.GetNameAndUnit_2lines(distanceQuantityID);
                        IsDistanceVisible = true;
                        break;
                    case QuantityID.ENERGY_KCAL:
                    case QuantityID.WORK_KCAL:
                        Target2Name = Strings.Quantity_Target + " " + unitOfWork.Quantities.GetNameAndUnit_2lines(q2);
                        Value2Name = unitOfWork.Quantities.GetNameAndUnit_2lines(q2);
                        DurationName = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S);
                        IsDurationVisible = true;
                        break;
                    case QuantityID.TIME_S:
                        break;
                }
                // The work heading follows the unit chosen in the user settings, not the exercise.
                QuantityID unitWork = unitOfWork.UserSettings.GetUnitWork();
                WorkName = unitOfWork.Quantities.GetNameAndUnit_2lines(unitWork);
                HrMeasureName = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM);

                // The speed headings depend only on the machine group; groups other than ergometer
                // and rowing leave both null.
                if (MachineLibrary.GetJalroRoMachineGroup(machineID) == JalroRoMachineGroup.FIETSGROUP)
                {
                    Speed1Name = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.POWER_W);
                    Speed2Name = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.V_RPM);
                }
                else if (MachineLibrary.GetJalroRoMachineGroup(machineID) == JalroRoMachineGroup.STAPGROUP)
                {
                    Speed1Name = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.V_STEPPM);
                    Speed2Name = unitOfWork.Quantities.GetNameAndUnit_2lines(QuantityID.POWER_W);
                }
            } // using unitOfWork
        }

        #region IResultTrainingItemDetail Members

        public string ResultTrainingItemName
        {
            get { return _resultTrainingItemName; }
        }

        public List<String_CardioSeries> ResultSeriesItems
        {
            get
            {
                return _results;
            }
        }

        #endregion // IResultTrainingItemDetail Members	

        public string SeqNrName { get; set; }
        public string Target1Name { get; set; }
        public string Target2Name { get; set; }
        public string Value1Name { get; set; }
        public string Value2Name { get; set; }
        public string DistanceName { get; set; }
        public bool IsDistanceVisible { get; set; }
        public string DurationName { get; set; }
        public bool IsDurationVisible { get; set; }
        public string PowerLevelName { get; set; }
        public bool IsPowerLevelVisible { get; set; }
        public string WorkName { get; set; }
        public string HrMeasureName { get; set; }
        public string Speed1Name { get; set; }
        public string Speed2Name { get; set; }
    }
}
