/*
 * Presents one manual test result as a result-detail item: it converts the stored result to
 * display strings, exposes its completion status as one boolean per status for binding, and reads
 * editability from the owning single-test result model.
 */
using LorraZo.Business;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using System.Collections.Generic;

namespace LorraZo.Main.ViewModel
{
    public class ManualResultTestItemDetail : IResultTestItemDetail
    {
        private String_ExtratestResult _results;
        private List<TestResultDisplayItemVM> _resultDisplayItems;

        private ResultSingleTestViewModel _parent;

        public ManualResultTestItemDetail(ResultSingleTestViewModel parent, ExtratestResult manual)
        {
            _parent = parent;

            // The manual result is read right away, so it must not be null.
            this.DBTestResultID = manual.ExtraTestResultID;

            _results = new String_ExtratestResult(manual);
            _resultDisplayItems = CreateResultDisplayItems();
        }

        private List<TestResultDisplayItemVM> CreateResultDisplayItems()
        {
            // A manual result yields a single row: the result label with its result text.
            List<TestResultDisplayItemVM> items = new List<TestResultDisplayItemVM>
            {
                new TestResultDisplayItemVM(StringResource.Strings.Label_Result, _results.Result)
            };

            return items;
        }

        /// <summary>
        /// Read from the parent on every access rather than stored, so it follows the parent's
        /// current edit state.
        /// </summary>
        public bool IsTestEditable { get { return _parent.CanEditResults; } }

        public TestCompleteStatus TestStatus { get { return _results.TestStatus; } }
        /// <summary>
        /// At most one of these four flags is true; any other status value leaves all of them
        /// false.
        /// </summary>
        public bool StatusManual { get { return this.TestStatus == TestCompleteStatus.MANUAL; } }
        public bool StatusNotOk { get { return this.TestStatus == TestCompleteStatus.NOT_OK; } }
        public bool StatusAlmostOk { get { return this.TestStatus == TestCompleteStatus.ALMOST_OK; } }
        public bool StatusOk { get { return this.TestStatus == TestCompleteStatus.OK; } }

        public List<TestResultDisplayItemVM> ResultDisplayItems { get { return _resultDisplayItems; } }

        public int DBTestResultID { get; private set; }
    }
}
