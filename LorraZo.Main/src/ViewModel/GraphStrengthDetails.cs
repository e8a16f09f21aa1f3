/*
 * Builds graph points for strength exercises from test results, loading each exercise only when it
 * is first asked for. The constructor only stores the lookups and marks every known exercise ID as
 * not yet loaded. The first GetVisibleGraphPoints call for an exercise flattens all strength test
 * results for that exercise into GraphStrength items, stamped with the done date and sequence
 * number looked up by test result ID. Those items are cached in _strengthItems, and every call
 * then filters them by exercise and by the selected test result IDs.
 */
using LorraZo.Model;
using System.Collections.Generic;
using System.Linq;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Container that prepares strength points for display on the graph.
    /// </summary>
    public class GraphStrengthDetails : IGraphPoints
    {
        readonly List<TestResult> _dbTestResults;
        readonly Dictionary<int, int> _TestResultID_SeqNr;
        readonly Dictionary<int, System.DateTime> _TestResultID_DoneDate;
        Dictionary<int, bool> _ExerciseID_IsInit = new Dictionary<int, bool>();

        List<GraphStrength> _strengthItems;  // only to be filled if this ViewModel is in use.

        /// <summary>
        /// Some strings only needs to be prepared when actually used, therefore this wrapper dictionary.
        /// </summary>
        /// <param name="dbTestResults"></param>
        /// <param name="testResultID_SeqNr"></param>
        /// <param name="testResultID_DoneDate"></param>
        /// <param name="uniqueStrengthIDs"></param>
        public GraphStrengthDetails(List<TestResult> dbTestResults, Dictionary<int, int> testResultID_SeqNr, Dictionary<int, System.DateTime> testResultID_DoneDate, List<int> uniqueStrengthIDs)
        {
            _dbTestResults = dbTestResults;
            _TestResultID_SeqNr = testResultID_SeqNr;
            _TestResultID_DoneDate = testResultID_DoneDate;

            if (uniqueStrengthIDs != null)
            {
                // Every exercise starts as not loaded; ToDictionary throws if uniqueStrengthIDs
                // holds the same ID twice.
                _ExerciseID_IsInit = uniqueStrengthIDs.ToDictionary(e => e, e => false);
            }

            _strengthItems = new List<GraphStrength>();
        }

        private void InitialiseExercise(int exerciseID)
        {
            bool isInit;            

            // An exercise ID missing from the dictionary is never loaded, so GetVisibleGraphPoints
            // returns an empty list for it.
            if (!_ExerciseID_IsInit.TryGetValue(exerciseID, out isInit))
            {
                // something wrong. exerciseID not set. should not happen.
                return;                
            }

            if (isInit) 
            { 
                // already have been init some time.
                return; 
            }
            
            // Results from all tests are merged; for example, two tests that each hold one result
            // for exercise 3 give two items here.
            List<StrengthtestResult> _StrengthTestResults = this._dbTestResults.SelectMany(r => r.strengthtest_results)
                .Where(r => r.ExerciseID == exerciseID).ToList();

            if (_StrengthTestResults == null) {return;}

            _strengthItems.RemoveAll(i => i.ExerciseID == exerciseID);

            foreach (StrengthtestResult s in _StrengthTestResults)
            {
                System.DateTime doneDate;
                // A result without a done date or sequence number ends loading at this point
                // without marking the exercise as loaded, so the next call scans this exercise
                // again.
                if (!_TestResultID_DoneDate.TryGetValue(s.TestResultID, out doneDate))
                {
                    // key not found
                    return;
                }
                int seqNr;
                if (!_TestResultID_SeqNr.TryGetValue(s.TestResultID, out seqNr))
                {
                    // key not found
                    return;
                }
                GraphStrength gs = new GraphStrength(s) { DateDone = doneDate, SeqNr = seqNr };

                if (gs != null)
                {
                    _strengthItems.Add(gs);
                }
            }
            // Set only after the loop finishes, so an exercise that loaded fully is never scanned
            // again.
            _ExerciseID_IsInit[exerciseID] = true;
        }

        /// <summary>
        /// Return GraphStrengthPoints for an exerciseID
        /// </summary>
        /// <param name="testItemID"></param>
        /// <returns></returns>
        public List<IGraphPoint> GetVisibleGraphPoints(int testItemID, List<int> selectedTestResults)
        {
            InitialiseExercise(testItemID);

            // For example, with cached items for tests 10 and 11 and selectedTestResults [11],
            // only test 11's point is returned; selectedTestResults must not be null.
            List<IGraphPoint> vis = _strengthItems.Where(s => s.ExerciseID == testItemID && selectedTestResults.Contains(s.TestResultID)).ToList<IGraphPoint>();

            return vis;
        }
    }
}
