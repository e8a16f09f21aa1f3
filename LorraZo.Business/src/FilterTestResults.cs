/*
 * Decides whether a test result, exercise result, extra-test result or indication belongs to the
 * current selection; each overload checks that its own ID is in the selected list, and the
 * TestResult overload also applies an optional date range.
 */
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorraZo.Business
{
  public class FilterTestResults
  {
    public static bool DataPassesFilter(TestResult result, List<int> selectedIndIDs, bool filterStartDate, bool filterEndDate, DateTime startDate, DateTime endDate)
    {
      if (result == null)
        return false;

      if (!selectedIndIDs.Contains(result.IndicationID))
        return false;

      // Only DoneDate is reduced to its date, while startDate and endDate are compared as given,
      // so both ends are inclusive when the bounds are at midnight.
      if (filterStartDate)
      {
        DateTime DoneDate = result.DoneDate;
        if (startDate.CompareTo(DoneDate.Date) > 0)
          return false;
      }

      if (filterEndDate)
      {
        if (endDate.CompareTo(result.DoneDate.Date) < 0)
          return false;
      }

      return true;
    }

    public static bool DataPassesFilter(ITestItemResult result, List<int> selectedIDs)
    {
      // Unlike the TestResult and Indication overloads, there is no null check here.
      if (!selectedIDs.Contains(result.ExerciseID))
        return false;

      return true;
    }

    public static bool DataPassesFilter(ExtratestResult result, List<int> selectedIDs)
    {
      if (!selectedIDs.Contains(result.ExtraTestID))
        return false;

      return true;
    }

    public static bool DataPassesFilter(Indication ind, List<int> selectedIndIDs)
    {
      if (ind == null)
        return false;

      if (!selectedIndIDs.Contains(ind.IndicationID))
        return false;

      return true;
    }
  }
}
