/*
 * Holds one test result as a read-only name and result pair for display. Both strings are set only
 * in the constructor and exposed through getters, so a changed result needs a new item rather than
 * an update.
 */
using LorraZo.Common;
using LorraZo.Common.Extensions;
using LorraZo.Controller;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class TestResultDisplayItemVM
    {
        #region Constructors

        public TestResultDisplayItemVM(string name, string result)
        {
            _name = name;
            _result = result;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
        }

        public string Result
        {
            get { return _result; }
        }

        #endregion

        #region Implementation

        private string _name;
        private string _result;
        #endregion
    }
}
