/*
 * Turns one stored motion test result into the ordered label/value pairs shown for it, leaving out
 * optional quantities the user has hidden. The constructor wraps the result in
 * String_MotiontestResult, whose string properties supply every value. It then loads the hidden
 * quantity IDs from user settings, and only after that picks a per-test builder by exercise ID.
 * Each builder opens its own UnitOfWork for label lookups and passes it to ConditionalAddItem,
 * which checks the hidden list. The list and the status flags are exposed read-only, and nothing
 * rebuilds the list after construction.
 */
using System.Collections.Generic;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// The status flags and ResultDisplayItems are fixed once the constructor finishes, so a new
    /// instance is needed to reflect a changed setting or result.
    /// </summary>
    public class MotionResultTestItemDetail : IResultTestItemDetail
    {
        private String_MotiontestResult _results;
        /// <summary>
        /// Quantity IDs the user chose to hide, read once in the constructor, so changing the
        /// setting later does not affect an existing instance. Only ConditionalAddItem reads this
        /// list; items added directly with Add never consult it.
        /// </summary>
        private List<QuantityID> _excludedQuanIDs;

        private List<TestResultDisplayItemVM> _resultDisplayItems;
        private ResultSingleTestViewModel _parent;

        public MotionResultTestItemDetail(ResultSingleTestViewModel parent, MotiontestResult motion)
        {
            _parent = parent;
            _results = new String_MotiontestResult(motion);

            // The setting must be read before CreateResultDisplayItems runs. If the items were
            // built first, ConditionalAddItem would call Contains on a null list and throw.
            using (UnitOfWork uow = new UnitOfWork())
            {
                _excludedQuanIDs = uow.UserSettings.GetExcludedMotionTestQuanIDs();
            }


            // ExerciseID is cast straight to CardioTestID. An ID that matches none of the five
            // cases in the switch gives an empty list rather than an error.
            _resultDisplayItems = CreateResultDisplayItems((CardioTestID)motion.ExerciseID);
        }

        private List<TestResultDisplayItemVM> CreateResultDisplayItems(CardioTestID testID)
        {
            // This empty list is returned for any test ID the switch does not handle. Each handled
            // case replaces it with a freshly built list.
            List<TestResultDisplayItemVM> displayItems = new List<TestResultDisplayItemVM>();

            switch (testID)
            {
                case CardioTestID.MOTION_CONCONI:
                    displayItems = DisplayItems_Conconi();
                    break;
                case CardioTestID.MOTION_UKK:
                    displayItems = DisplayItems_UKK();
                    break;
                case CardioTestID.MOTION_COOPER:
                    displayItems = DisplayItems_Cooper();
                    break;
                case CardioTestID.MOTION_6MWT:
                    displayItems = DisplayItems_6MWT();
                    break;
                case CardioTestID.MOTION_CLAUDICATIO:
                    displayItems = DisplayItems_Claudicatio();
                    break;
            }

            return displayItems;
        }

        /// <summary>
        /// The list holds items in the order they are added. For Conconi, five items are always
        /// present; pace, one-minute average, average speed, the three heart rate values and MET
        /// are optional; work is always added. Example: with HR_MIN and MET hidden, the
        /// list has 5 fixed + 5 remaining optional + work = 11 items, out of a possible 13.
        /// </summary>
        private List<TestResultDisplayItemVM> DisplayItems_Conconi()
        {
            List<TestResultDisplayItemVM> displayItems = new List<TestResultDisplayItemVM>();

            using (UnitOfWork uow = new UnitOfWork())
            {
                // The HrMeasure value is labelled as heart rate deflection here. The UKK builder
                // labels the same value with HR_BPM.
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.CON_HR_BPM), _results.HrMeasure));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.CON_V_KMH), _results.Speed));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.VO2_KG), _results.VO2));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), _results.Duration));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_M), _results.Distance));

                ConditionalAddItem(uow, displayItems, QuantityID.PACE_MIN_KM, _results.Pace);
                ConditionalAddItem(uow, displayItems, QuantityID.ONE_MIN_AVG, _results.OneMinAvg);
                ConditionalAddItem(uow, displayItems, QuantityID.V_AVG_KMH, _results.AvgSpeed);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_MIN, _results.HrMin);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_MAX, _results.HrMax);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_AVG, _results.HrAvg);

                // The work label uses whichever work quantity the user setting returns. The item
                // is added unconditionally, so it shows even if that quantity ID is in the hidden
                // list.
                QuantityID w = uow.UserSettings.GetUnitWork();
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(w), _results.Work));
                ConditionalAddItem(uow, displayItems, QuantityID.MET, _results.MET);
            }

            return displayItems;
        }

        /// <summary>
        /// UKK always shows seven items, including fitness index and norm, before the optional
        /// heart rate, percent-of-maximum and pace items. VO2 max is fixed here, whereas the Cooper
        /// and Claudicatio builders make it optional.
        /// </summary>
        private List<TestResultDisplayItemVM> DisplayItems_UKK()
        {
            List<TestResultDisplayItemVM> displayItems = new List<TestResultDisplayItemVM>();

            using (UnitOfWork uow = new UnitOfWork())
            {
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), _results.Duration));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_M), _results.Distance));

                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM), _results.HrMeasure));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.FIT_INDEX), _results.FitnessIndex));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.VO2_KG), _results.VO2));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.V_AVG_KMH), _results.AvgSpeed));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.NORM_PERC), _results.Norm));

                ConditionalAddItem(uow, displayItems, QuantityID.HR_MIN, _results.HrMin);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_MAX, _results.HrMax);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_AVG, _results.HrAvg);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_MAX_PERC, _results.PercHrMax);
                ConditionalAddItem(uow, displayItems, QuantityID.PACE_MIN_KM, _results.Pace);

                QuantityID w = uow.UserSettings.GetUnitWork();
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(w), _results.Work));
                ConditionalAddItem(uow, displayItems, QuantityID.MET, _results.MET);
            }

            return displayItems;
        }

        /// <summary>
        /// Cooper fixes duration, distance, average speed and fitness index. It makes VO2 max
        /// optional along with the three heart rate values and MET.
        /// </summary>
        private List<TestResultDisplayItemVM> DisplayItems_Cooper()
        {
            List<TestResultDisplayItemVM> displayItems = new List<TestResultDisplayItemVM>();

            using (UnitOfWork uow = new UnitOfWork())
            {
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), _results.Duration));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_M), _results.Distance));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.V_AVG_KMH), _results.AvgSpeed));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.FIT_INDEX), _results.FitnessIndex));

                ConditionalAddItem(uow, displayItems, QuantityID.VO2_KG, _results.VO2);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_MIN, _results.HrMin);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_MAX, _results.HrMax);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_AVG, _results.HrAvg);

                QuantityID w = uow.UserSettings.GetUnitWork();
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(w), _results.Work));
                ConditionalAddItem(uow, displayItems, QuantityID.MET, _results.MET);
            }

            return displayItems;
        }

        /// <summary>
        /// In the six-minute test, pace is always shown and average speed is optional, the reverse
        /// of how the UKK builder treats those two values.
        /// </summary>
        private List<TestResultDisplayItemVM> DisplayItems_6MWT()
        {
            List<TestResultDisplayItemVM> displayItems = new List<TestResultDisplayItemVM>();

            using (UnitOfWork uow = new UnitOfWork())
            {
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), _results.Duration));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_M), _results.Distance));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.NORM_PERC), _results.Norm));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.PACE_MIN_KM), _results.Pace));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.FIT_INDEX), _results.FitnessIndex));

                ConditionalAddItem(uow, displayItems, QuantityID.ONE_MIN_AVG, _results.OneMinAvg);
                ConditionalAddItem(uow, displayItems, QuantityID.V_AVG_KMH, _results.AvgSpeed);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_MIN, _results.HrMin);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_MAX, _results.HrMax);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_AVG, _results.HrAvg);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_MAX_PERC, _results.PercHrMax);

                QuantityID w = uow.UserSettings.GetUnitWork();
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(w), _results.Work));
                ConditionalAddItem(uow, displayItems, QuantityID.MET, _results.MET);
            }

            return displayItems;
        }

        /// <summary>
        /// Claudicatio lists distance before duration and adds pain-free distance and pain-free
        /// time as fixed items. Every other value apart from work is optional.
        /// </summary>
        private List<TestResultDisplayItemVM> DisplayItems_Claudicatio()
        {
            List<TestResultDisplayItemVM> displayItems = new List<TestResultDisplayItemVM>();

            using (UnitOfWork uow = new UnitOfWork())
            {
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.DIST_M), _results.Distance));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), _results.Duration));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.PF_DIST_M), _results.PainFreeDistance));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.PF_TIME_S), _results.PainFreeTime));

                ConditionalAddItem(uow, displayItems, QuantityID.PACE_MIN_KM, _results.Pace);
                ConditionalAddItem(uow, displayItems, QuantityID.ONE_MIN_AVG, _results.OneMinAvg);
                ConditionalAddItem(uow, displayItems, QuantityID.VO2_KG, _results.VO2);

                ConditionalAddItem(uow, displayItems, QuantityID.HR_MIN, _results.HrMin);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_MAX, _results.HrMax);
                ConditionalAddItem(uow, displayItems, QuantityID.HR_AVG, _results.HrAvg);
                ConditionalAddItem(uow, displayItems, QuantityID.V_AVG_KMH, _results.AvgSpeed);

                QuantityID w = uow.UserSettings.GetUnitWork();
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(w), _results.Work));
                ConditionalAddItem(uow, displayItems, QuantityID.MET, _results.MET);
            }

            return displayItems;
        }

        /// <summary>
        /// Always false for motion results, whatever their status.
        /// </summary>
        public bool IsTestEditable
        {
            get { return false; }
        }

        public TestCompleteStatus TestStatus
        {
            // The status comes from the wrapped result. Each of the four Status flags below
            // compares against it, so at most one of them is true for any status value.
            get { return _results.TestStatus; }
        }

        public bool StatusManual
        {
            get { return TestStatus == TestCompleteStatus.MANUAL; }
        }

        public bool StatusNotOk
        {
            get { return TestStatus == TestCompleteStatus.NOT_OK; }
        }

        public bool StatusAlmostOk
        {
            get { return TestStatus == TestCompleteStatus.ALMOST_OK; }
        }

        public bool StatusOk
        {
            get { return TestStatus == TestCompleteStatus.OK; }
        }

        public List<TestResultDisplayItemVM> ResultDisplayItems
        {
            // Returns the same list instance built in the constructor, so a caller that changes it
            // changes what this object exposes.
            get { return _resultDisplayItems; }
        }

        /// <summary>
        /// Adds the labelled item only when quanID is not in the hidden list; the check is a linear
        /// Contains. The label is fetched through the caller's UnitOfWork, and every call is made
        /// inside a builder's using block, where that unit is still open.
        /// </summary>
        private void ConditionalAddItem(UnitOfWork uow, List<TestResultDisplayItemVM> displayItems, QuantityID quanID, string result)
        {
            if (!_excludedQuanIDs.Contains(quanID))
            {
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(quanID), result));
            }
        }
    }
}
