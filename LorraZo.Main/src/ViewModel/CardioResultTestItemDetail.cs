/*
 * Turns one cardio test result into rows of label and value for display, plus flags for its
 * completion status. The constructor wraps the result in String_CardiotestResult and builds the
 * rows once, choosing the row set by the test's exercise ID. Each row set opens its own UnitOfWork
 * to fetch two-line name-and-unit labels for the quantities it shows. The list is fixed after
 * construction, while the status flags read the wrapped result on every call.
 */
using System.Collections.Generic;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    public class CardioResultTestItemDetail : IResultTestItemDetail
    {
        /// <summary>
        /// Every row value and the status come from this wrapper, built once from the result passed
        /// in.
        /// </summary>
        private String_CardiotestResult _results;
        private List<TestResultDisplayItemVM> _resultDisplayItems;

        private ResultSingleTestViewModel _parent;

        public CardioResultTestItemDetail(ResultSingleTestViewModel parent, CardiotestResult cardio)
        {
            this._parent = parent;

            this._results = new String_CardiotestResult(cardio);

            // ExerciseID is cast straight to CardioTestID, so the result's exercise ID must be one
            // of the cardio test values to get any rows.
            this._resultDisplayItems = this.CreateResultDisplayItems((CardioTestID)cardio.ExerciseID);
        }

        private List<TestResultDisplayItemVM> CreateResultDisplayItems(CardioTestID testID)
        {
            List<TestResultDisplayItemVM> list = new List<TestResultDisplayItemVM>();

            // An ID with no case returns the empty list made above, so the view shows no rows.
            switch (testID)
            {
                case CardioTestID.CARDIO_BIKE_VO2:
                    list = this.DisplayItems_VO2();
                    break;

                case CardioTestID.CARDIO_BIKE_CP3:
                    list = this.DisplayItems_CP3();
                    break;

                case CardioTestID.CARDIO_BIKE_CB12:
                    // CARDIO_BIKE_CB12 uses the DisplayItems_CB12 row set.
                    list = this.DisplayItems_CB12();
                    break;


                case CardioTestID.CARDIO_BIKE_STEEPRAMP:
                    list = this.DisplayItems_SteepRamp();
                    break;
            }

            return list;
        }

        private List<TestResultDisplayItemVM> DisplayItems_VO2()
        {
            List<TestResultDisplayItemVM> list = new List<TestResultDisplayItemVM>();

            // Seven rows in this order: VO2 max in ml and per kg, maximum power, then heart rate
            // three ways (HR_BPM, maximum at test end, HR max), and total duration.
            using (UnitOfWork uow = new UnitOfWork())
            {
                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.VO2_LMIN), this._results.VO2Max));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.VO2_KG), this._results.VO2MaxKg));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.POWER_MAX_W), this._results.Power));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM), this._results.Hr));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_VO2), this._results.HrMeasure));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_MAX), this._results.HrMax));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), this._results.Duration));
            }

            return list;
        }

        private List<TestResultDisplayItemVM> DisplayItems_CP3()
        {
            List<TestResultDisplayItemVM> list = new List<TestResultDisplayItemVM>();

            using (UnitOfWork uow = new UnitOfWork())
            {
                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.FIT_INDEX), this._results.FitnessIndex));
                // The fitness level label is a plain resource string with no unit line, unlike the
                // quantity labels.
                list.Add(new TestResultDisplayItemVM(LorraZo.StringResource.Strings.Quantity_FitnessLevel, this._results.FitnessLevel));

                // CARDIO_BIKE_CP3 and CARDIO_BIKE_CB12 share all rows except this one: CARDIO_BIKE_CP3 shows maximum power, CARDIO_BIKE_CB12 shows
                // target power.
                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.POWER_MAX_W), this._results.Power));
                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_MAX), this._results.HrMax));

                // The work label follows the user's chosen work unit, read each time the rows are
                // built; the value always comes from the Work field of the wrapped result.
                QuantityID qID = uow.UserSettings.GetUnitWork();
                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(qID), this._results.Work));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), this._results.Duration));
            }

            return list;
        }

        private List<TestResultDisplayItemVM> DisplayItems_CB12()
        {
            List<TestResultDisplayItemVM> list = new List<TestResultDisplayItemVM>();

            using (UnitOfWork uow = new UnitOfWork())
            {
                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.FIT_INDEX), this._results.FitnessIndex));
                list.Add(new TestResultDisplayItemVM(LorraZo.StringResource.Strings.Quantity_FitnessLevel, this._results.FitnessLevel));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.POWER_W), this._results.TargetLoad));
                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_MAX), this._results.HrMax));

                QuantityID qID = uow.UserSettings.GetUnitWork();
                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(qID), this._results.Work));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), this._results.Duration));
            }

            return list;
        }

        private List<TestResultDisplayItemVM> DisplayItems_SteepRamp()
        {
            List<TestResultDisplayItemVM> list = new List<TestResultDisplayItemVM>();

            // The steep ramp rows label the fitness index with FIT_INDEX rather than watt per
            // body weight, add an efficiency row, and put the measured heart rate last under the
            // HR_BPM label.
            using (UnitOfWork uow = new UnitOfWork())
            {
                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.VO2_LMIN), this._results.VO2Max));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.FIT_INDEX), this._results.FitnessIndex));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.POWER_MAX_W), this._results.Power));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.EFFICIENCY), this._results.Efficiency));

                QuantityID qID = uow.UserSettings.GetUnitWork();
                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(qID), this._results.Work));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), this._results.Duration));

                list.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM), this._results.HrMeasure));
            }

            return list;
        }

        #region Properties

        public bool IsTestEditable
        {
            // Cardio results are never editable here.
            get { return false; }
        }

        public TestCompleteStatus TestStatus
        {
            get { return this._results.TestStatus; }
        }

        /// <summary>
        /// Each flag compares against one status value, so at most one of the four is true; any
        /// other status leaves all of them false.
        /// </summary>
        public bool StatusManual
        {
            get { return (this.TestStatus == TestCompleteStatus.MANUAL); }
        }

        public bool StatusNotOk
        {
            get { return (this.TestStatus == TestCompleteStatus.NOT_OK); }
        }

        public bool StatusAlmostOk
        {
            get { return (this.TestStatus == TestCompleteStatus.ALMOST_OK); }
        }

        public bool StatusOk
        {
            get { return (this.TestStatus == TestCompleteStatus.OK); }
        }

        public List<TestResultDisplayItemVM> ResultDisplayItems
        {
            // Returns the same list built at construction on every call.
            get { return this._resultDisplayItems; }
        }

        #endregion //Properties
    }
}
