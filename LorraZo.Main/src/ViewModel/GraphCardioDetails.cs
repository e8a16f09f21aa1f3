/*
 * Supplies the cardio test points for the graph, building them lazily one exercise at a time. The
 * constructor keeps the test results and two lookups keyed by test result ID, one for the sequence
 * number and one for the done date. It also marks every known cardio exercise ID as not yet
 * loaded. On the first request for an exercise, each cardio result for that exercise becomes a
 * GraphCardio with its date and sequence number, and is cached. Every request then filters the
 * cache by exercise and selected test result IDs.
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
    public class GraphCardioDetails : IGraphPoints
    {
        #region Members
        /// <summary>
        /// Kept by reference; the caller's data is read when each exercise is first loaded.
        /// </summary>
        private readonly List<TestResult> _dbTestResults;
        private readonly Dictionary<int, int> _TestResultID_SeqNr;
        private readonly Dictionary<int, System.DateTime> _TestResultID_DoneDate;
        private Dictionary<int, bool> _ExerciseID_IsInit = new Dictionary<int, bool>();
        /// <summary>
        /// Grows with each newly loaded exercise and holds the points of all of them together.
        /// </summary>
        private List<GraphCardio> _cardioItems;
        #endregion
        #region Constructor
        public GraphCardioDetails(List<TestResult> dbTestResults,
            Dictionary<int, int> testResultID_SeqNr,
            Dictionary<int, System.DateTime> testResultID_DoneDate,
            List<int> uniqueCardioIDs)
        {
            _dbTestResults = dbTestResults;
            _TestResultID_SeqNr = testResultID_SeqNr;
            _TestResultID_DoneDate = testResultID_DoneDate;

            // Initialise Graph Blocks for which the default
            // exercise has not been fired to False
            if (uniqueCardioIDs != null)
            {
                // Cardio IDs must be unique, since ToDictionary throws on a repeated key; IDs
                // missing here are never loaded.
                _ExerciseID_IsInit = uniqueCardioIDs.ToDictionary(e => e, e => false);
            }

            _cardioItems = new List<GraphCardio>();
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
            // Unknown exercise IDs are left unloaded, so their queries return no points.
            if (!_ExerciseID_IsInit.TryGetValue(exerciseID, out b))
            {
                return;
            }

            // A loaded exercise is not read again, which prevents duplicate points in the cache.
            if (b == true)
            {
                return;
            }

            // Initialise this exercise
            List<CardiotestResult> cardioResults = _dbTestResults
                .SelectMany(r => r.cardiotest_results)
                .Where(r => r.ExerciseID == exerciseID).ToList();


           if (cardioResults == null)
            {
                return;
            }

            // Has tests
            foreach (CardiotestResult t in cardioResults)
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

                // Date and sequence number are looked up by the result's TestResultID in the
                // constructor's dictionaries.
                GraphCardio dataItem = new GraphCardio(t)
                {
                    DateDone = dd,
                    SeqNr = seqNr
                };

                if (dataItem != null)
                {
                    _cardioItems.Add(dataItem);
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

            // Only points of the requested exercise whose TestResultID is in the selection are
            // returned; an empty selection gives an empty list.
            List<IGraphPoint> list = _cardioItems
                .Where(s => s.ExerciseID == testItemID
                    && selectedTestResults.Contains(s.TestResultID))
                .ToList<IGraphPoint>();

            return list;
        }

        #endregion
    }
}
