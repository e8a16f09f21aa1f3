/*
 * Presents one strength test result as a result-detail item: the one repetition maximum, the load
 * lifted, the repetitions and the duration as label/value rows, its completion status as one flag
 * per status, and the stored result's ID, which the edit dialog (EditStrengthResultViewModel)
 * loads. Editability is read from the owning single-test result model, as for manual results.
 */
using System.Collections.Generic;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    public class StrengthResultTestItemDetail : IResultTestItemDetail
    {
        private String_StrengthtestResult _results;
        private List<TestResultDisplayItemVM> _resultDisplayItems;

        private ResultSingleTestViewModel _parent;

        public StrengthResultTestItemDetail(ResultSingleTestViewModel parent, StrengthtestResult strength)
        {
            _parent = parent;

            // The result is read right away, so it must not be null.
            this.DBTestResultID = strength.StrengthTestResultID;

            _results = new String_StrengthtestResult(strength);
            _resultDisplayItems = CreateResultDisplayItems();
        }

        /// <summary>
        /// Four rows, the test's outcome first: 1RM (kg), the load lifted (kg), the repetitions and
        /// the duration. The labels come from the quantity table in one unit of work.
        /// </summary>
        private List<TestResultDisplayItemVM> CreateResultDisplayItems()
        {
            List<TestResultDisplayItemVM> items = new List<TestResultDisplayItemVM>();

            using (UnitOfWork uow = new UnitOfWork())
            {
                items.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.ONE_RM), _results.OneRM));
                items.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.F_KG), _results.Resistance));
                items.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.REPS), _results.Reps));
                items.Add(new TestResultDisplayItemVM(uow.Quantities.GetNameAndUnit_2lines(QuantityID.TIME_S), _results.Duration));
            }

            return items;
        }

        /// <summary>
        /// Read from the parent on every access, so it follows the parent's current edit state.
        /// </summary>
        public bool IsTestEditable { get { return _parent.CanEditResults; } }

        public TestCompleteStatus TestStatus { get { return _results.TestStatus; } }
        /// <summary>
        /// At most one of these four flags is true.
        /// </summary>
        public bool StatusManual { get { return this.TestStatus == TestCompleteStatus.MANUAL; } }
        public bool StatusNotOk { get { return this.TestStatus == TestCompleteStatus.NOT_OK; } }
        public bool StatusAlmostOk { get { return this.TestStatus == TestCompleteStatus.ALMOST_OK; } }
        public bool StatusOk { get { return this.TestStatus == TestCompleteStatus.OK; } }

        public List<TestResultDisplayItemVM> ResultDisplayItems { get { return _resultDisplayItems; } }

        /// <summary>
        /// StrengthTestResultID of the stored result.
        /// </summary>
        public int DBTestResultID { get; private set; }
    }
}
