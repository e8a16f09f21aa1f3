/*
 * Turns one stored mill test result into the label/value pairs shown for it. The constructor wraps
 * the result in String_MilltestResult and picks a builder by exercise ID, and each builder fetches
 * its labels through its own UnitOfWork. Unlike the motion result detail, no hidden-quantity
 * setting is read, so every item a builder adds is always shown.
 */
using System.Collections.Generic;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    public class MillResultTestItemDetail : IResultTestItemDetail
    {
        private String_MilltestResult _results;

        private List<TestResultDisplayItemVM> _resultDisplayItems;
        private ResultSingleTestViewModel _parent;

        public MillResultTestItemDetail(ResultSingleTestViewModel parent, MilltestResult mill)
        {
            _parent = parent;
            _results = new String_MilltestResult(mill);
            
            // Only MILL_CONCONI and MILL_UKK are handled. Any other exercise ID gives an
            // empty list.
            _resultDisplayItems = CreateResultDisplayItems((CardioTestID)mill.ExerciseID);
        }
        private List<TestResultDisplayItemVM> CreateResultDisplayItems(CardioTestID testID)
        {
            List<TestResultDisplayItemVM> displayItems = new List<TestResultDisplayItemVM>();

            switch (testID)
            {
                case CardioTestID.MILL_CONCONI:
                    displayItems = DisplayItems_Conconi();
                    break;
                case CardioTestID.MILL_UKK:
                    displayItems = DisplayItems_UKK();
                    break;
            }

            return displayItems;
        }

        /// <summary>
        /// Conconi shows four items. The Hr and Speed values are labelled as deflection heart rate
        /// and maximum speed here, but as HR_BPM and V_KMH in the UKK builder.
        /// </summary>
        private List<TestResultDisplayItemVM> DisplayItems_Conconi()
        {
            List<TestResultDisplayItemVM> displayItems = new List<TestResultDisplayItemVM>();

            using (UnitOfWork uow = new UnitOfWork())
            {
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.CON_HR_BPM), _results.Hr));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.CON_V_KMH), _results.Speed));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), _results.Duration));

                // The work label follows the user's work unit setting, as it does for motion
                // results.
                QuantityID w = uow.UserSettings.GetUnitWork();
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(w), _results.Work));
            }

            return displayItems;
        }

        private List<TestResultDisplayItemVM> DisplayItems_UKK()
        {
            List<TestResultDisplayItemVM> displayItems = new List<TestResultDisplayItemVM>();

            using (UnitOfWork uow = new UnitOfWork())
            {
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.HR_BPM), _results.Hr));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.V_KMH), _results.Speed));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), _results.Duration));
                displayItems.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.FIT_INDEX), _results.FitnessIndex));
            }

            return displayItems;
        }

        /// <summary>
        /// Always false, whatever the status of the mill result.
        /// </summary>
        public bool IsTestEditable
        {
            get { return false; }
        }

        public TestCompleteStatus TestStatus
        {
            // The four Status flags below compare against this value, so at most one of them is
            // true.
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
            get { return _resultDisplayItems; }
        }
    }
}
