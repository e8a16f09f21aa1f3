/*
 * Supplies the motion test points for the graph, building them lazily one exercise at a time. The
 * constructor stores the test results and two lookups keyed by test result ID: a sequence number
 * and a done date. It also marks every known exercise ID as not yet loaded. On the first request
 * for an exercise, every motion result for that exercise becomes a GraphMotion carrying its date
 * and sequence number, and is cached. Each request then filters the cache by exercise and by the
 * selected test result IDs.
 */
using System.Collections.Generic;
using System.Linq;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// This class represents the graph point solution to testing graphics
    /// isolated from a specific graph.
    /// </summary>
    public class GraphMotionDetails : IGraphPoints
    {
        #region Members
        /// <summary>
        /// Stored by reference, so the caller's lists and dictionaries are read when each exercise
        /// is first loaded, not at construction.
        /// </summary>
        private readonly List<TestResult> _dbTestResults;
        private readonly Dictionary<int, int> _TestResultID_SeqNr;
        private readonly Dictionary<int, System.DateTime> _TestResultID_DoneDate;
        private Dictionary<int, bool> _ExerciseID_IsInit = new Dictionary<int, bool>();
        /// <summary>
        /// Accumulates points for every exercise loaded so far; queries select one exercise out of
        /// it.
        /// </summary>
        private List<GraphMotion> _motionItems;
        #endregion
        
        #region Constructor
        public GraphMotionDetails(List<TestResult> dbTestResults,
            Dictionary<int, int> testResultID_SeqNr,
            Dictionary<int, System.DateTime> testResultID_DoneDate,
            List<int> uniqueMotionIDs)
        {
            _dbTestResults = dbTestResults;
            _TestResultID_SeqNr = testResultID_SeqNr;
            _TestResultID_DoneDate = testResultID_DoneDate;

            // Initialise Graph Blocks for which the default
            // exercise has not been fired to False
            if (uniqueMotionIDs != null)
            {
                // ToDictionary throws on repeated keys, so each motion ID must appear once; only
                // these IDs can ever be loaded.
                _ExerciseID_IsInit = uniqueMotionIDs.ToDictionary(e => e, e => false);
            }
            
            _motionItems = new List<GraphMotion>();
        }
        #endregion

        /// <summary>
        /// Initialises the exercise for the chosen type (detail).
        /// This method will add graph points (dots in the graph), for all
        /// dates that the user have done a test for a specific
        /// exercise.
        /// If no test have been made for the exercise (detail) chosen,
        /// the method will do nothing.
        /// </summary>
        private void InitialiseExercise(int exerciseID)
        {
            // Exercise already initialised?
            bool b;
            // An exercise absent from the constructor's ID list is never loaded, so queries for it
            // return no points.
            if (!_ExerciseID_IsInit.TryGetValue(exerciseID, out b))
            {
                return;
            }

            // Already loaded; skipping keeps the cache from holding the same result twice.
            if (b == true)
            {
                return;
            }

            // Initialise this exercise
            List<MotiontestResult> motionResults = _dbTestResults
                .SelectMany(r => r.motiontest_results)
                .Where(r => r.ExerciseID == exerciseID).ToList();

           if (motionResults == null)
            {
                return;
            }

            // Has tests
            foreach (MotiontestResult t in motionResults)
            {
                System.DateTime dd;
                if (!_TestResultID_DoneDate.TryGetValue(t.TestResultID, out dd))
                {
                    continue;
                }

                int seqNr;
                if (!_TestResultID_SeqNr.TryGetValue(t.TestResultID, out seqNr))
                {
                    continue;
                }

                // The date and sequence number come from the lookups under this result's
                // TestResultID, not from the result itself.
                GraphMotion gm = new GraphMotion(t)
                {
                    DateDone = dd,
                    SeqNr = seqNr
                };

                if (gm != null)
                {
                    _motionItems.Add(gm);
                }
            }

            // Indicate that this exercise have been initalised already
            _ExerciseID_IsInit[exerciseID] = true;
        }

        #region IGraphPoints Members

        /// <summary>
        /// Gets all the graph points (dots in the graph) to show for the
        /// current state of the gui.
        /// </summary>
        public List<IGraphPoint> GetVisibleGraphPoints(int testItemID, List<int> selectedTestResults)
        {
            InitialiseExercise(testItemID);

            // With exercise 7 loaded from test results 1, 2 and 3, a selection of [1, 3] returns
            // two points.
            List<IGraphPoint> list = _motionItems
                .Where(s => s.ExerciseID == testItemID
                    && selectedTestResults.Contains(s.TestResultID))
                .ToList<IGraphPoint>();

            return list;
        }
        
        #endregion
    }
}
