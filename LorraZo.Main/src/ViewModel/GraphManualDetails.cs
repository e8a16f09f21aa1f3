/*
 * Supplies graph points for manually entered extra test results, building them lazily for each
 * extra test the first time that test is plotted. The constructor takes the loaded test results
 * and two lookups from test result ID to sequence number and to done date. GetVisibleGraphPoints
 * first calls InitialiseExtraTest, which turns the matching extra test results into GraphManual
 * items kept in one shared cache. It then filters that cache by extra test and by the selected
 * test results.
 */
using System.Collections.Generic;
using System.Linq;

using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    public class GraphManualDetails : IGraphPoints
    {
        readonly List<TestResult> _dbTestResults;
        readonly Dictionary<int, int> _TestResultID_SeqNr;
        readonly Dictionary<int, System.DateTime> _TestResultID_DoneDate;

        /// <summary>
        /// Marks which extra test IDs were given at construction and whether their points are
        /// already in _manualItems; IDs missing from it are not loaded at all.
        /// </summary>
        Dictionary<int, bool> _ExtraID_IsInit;

        List<GraphManual> _manualItems;

        public GraphManualDetails(List<TestResult> dbTestResults, Dictionary<int, int> testResultID_SeqNr, Dictionary<int, System.DateTime> testResultID_DoneDate, List<int> uniqueExtraIDs)
        {
            _dbTestResults = dbTestResults;
            _TestResultID_SeqNr = testResultID_SeqNr;
            _TestResultID_DoneDate = testResultID_DoneDate;
            if (uniqueExtraIDs != null)
            {
                _ExtraID_IsInit = uniqueExtraIDs.ToDictionary(e => e, e => false);
            }

            _manualItems = new List<GraphManual>();
        }

        private void InitialiseExtraTest(int extraTestID)
        {
            bool isInitialised;

            if (_ExtraID_IsInit == null || !_ExtraID_IsInit.TryGetValue(extraTestID, out isInitialised))
            {
                return;
            }
            if (isInitialised)
            {
                return; // Nothing to do
            }

            // Collects this extra test's results across all test results; each one becomes a point
            // dated and numbered through its parent test result ID.
            var extraTestResults = _dbTestResults.SelectMany(r => r.extratest_results).Where(r => r.ExtraTestID == extraTestID).ToList();
            if (extraTestResults == null)
            {
                return; // Cannot initialise
            }

            System.DateTime dateDone;
            int seqNr;
            foreach (ExtratestResult extraTestResult in extraTestResults)
            {
                if (!_TestResultID_DoneDate.TryGetValue(extraTestResult.TestResultID, out dateDone))
                {
                    continue; // Cannot place this result
                }
                if (!_TestResultID_SeqNr.TryGetValue(extraTestResult.TestResultID, out seqNr))
                {
                    continue; // Cannot place this result
                }

                GraphManual item = new GraphManual(extraTestResult) { DateDone = dateDone, SeqNr = seqNr };
                if (item != null)
                {
                    _manualItems.Add(item);
                }
            }

            // Set only after the results were processed, so later calls for the same ID stop at
            // the check above instead of adding the same points a second time.
            _ExtraID_IsInit[extraTestID] = true;
        }


        public List<IGraphPoint> GetVisibleGraphPoints(int testItemID, List<int> selectedTestResults)
        {
            InitialiseExtraTest(testItemID);

            // Example: extra test 7 has points for test results 10 and 11; with the selection
            // [11], one point is returned.
            var visibleGraphPoints = (from s in _manualItems
                                      where s.ExtraTestID == testItemID && selectedTestResults.Contains(s.TestResultID)
                                      select s).ToList();
            return visibleGraphPoints.Cast<IGraphPoint>().ToList();
        }
    }
}
