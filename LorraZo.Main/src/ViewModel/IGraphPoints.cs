/*
 * Contracts for chart data. An IGraphPoint is one point with a sequence number, a date, a test
 * result ID and values read per QuantityID, either generically or as a double. IGraphPoints
 * returns the visible points for one test item and a list of selected test results.
 */
using System;
using System.Collections.Generic;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Interface of datasources for graph
    /// </summary>
    public interface IGraphPoint
    {
        int SeqNr  {get;set;}
        DateTime DateDone  {get;set;}
        int TestResultID  { get; set; }
        T GetValue<T>(QuantityID quantity);
        double GetValueAsDouble(QuantityID quantity);
    }

    public interface IGraphPoints
    {
        List<IGraphPoint> GetVisibleGraphPoints(int testItemID, List<int> selectedTestResults);
    }
}
