using System.Collections.Generic;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Contract for a test item result detail: whether it is editable, its completion status with
    /// manual, not OK, almost OK and OK flags, and the result items to display.
    /// </summary>
    public interface IResultTestItemDetail
    {
        bool IsTestEditable{get;}
        TestCompleteStatus TestStatus  {get;}
        bool StatusManual {get;}
        bool StatusNotOk  {get;}
        bool StatusAlmostOk  {get;}
        bool StatusOk  {get;}
        List<TestResultDisplayItemVM> ResultDisplayItems {get;}

    }
}
