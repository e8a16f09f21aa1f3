/*
 * Builds treadmill test chart points lazily, per exercise, from a patient's test results. The
 * constructor receives the results plus lookups from test result ID to sequence number and to
 * completion date, and marks each exercise ID in uniqueMillIDs as not yet loaded. The first
 * request for an exercise turns its milltest results into GraphMill points stamped with date and
 * sequence number and caches them. Later requests reuse the cache and only filter it by the
 * selected test results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;
using LorraZo.Model;
using LorraZo.StringResource;
using LorraZo.Common.HelperFunctions;


namespace LorraZo.Main.ViewModel
{
    #region GraphMillDetails
    public class GraphMillDetails : IGraphPoints
    {
        readonly List<TestResult> _dbTestResults;
        readonly Dictionary<int, int> _TestResultID_SeqNr;
        readonly Dictionary<int, DateTime> _TestResultID_DoneDate;
        /// <summary>
        /// Maps exercise ID to a loaded flag; only IDs in this map are ever loaded, and it stays
        /// null when no ID list is given, in which case no points are built.
        /// </summary>
        Dictionary<int, bool> _ExerciseID_IsInit;
        List<GraphMill> _millItems;

        public GraphMillDetails(List<TestResult> dbTestResults, Dictionary<int, int> testResultID_SeqNr,
            Dictionary<int, DateTime> testResultID_DoneDate, List<int> uniqueMillIDs)
        {
            _dbTestResults = dbTestResults;
            _TestResultID_SeqNr = testResultID_SeqNr;
            _TestResultID_DoneDate = testResultID_DoneDate;

            // Only initialize the exercise items, which are used for this patient, otherwise you will get filled
            // table with empty points.
            if (uniqueMillIDs != null)
            {
                _ExerciseID_IsInit = uniqueMillIDs.ToDictionary(e => e, e => false); // ExerciseID, Init-bool

            }

            _millItems = new List<GraphMill>(0);
        }

        /// <summary>
        /// Initialisiert ein spezifisches Merkmals-Messung-Objekt in der Merkmalsdetailstabelle.
        /// (bei bedarf)
        /// </summary>
        private void InitialiseExercise(int exerciseID)
        {
            bool isInit;
            // Unknown exercises and exercises already loaded return at once, so a completed
            // exercise never adds its points twice.
            if (_ExerciseID_IsInit == null || _ExerciseID_IsInit.TryGetValue(exerciseID, out isInit) == false)
            {
                return;
            }

            if (isInit == true)
            {
                return;
            }

            var millResults = _dbTestResults.SelectMany(r => r.milltest_results)
                .Where(r => r.ExerciseID == exerciseID).ToList();
            if (millResults == null)
            {
                return;
            }

            foreach (MilltestResult millRes in millResults)
            {
                DateTime testDateDone;
                // Each point needs both a done date and a sequence number from the lookups.
                if (_TestResultID_DoneDate.TryGetValue(millRes.TestResultID, out testDateDone) == false)
                {
                    continue;
                }

                int testSeqNr;
                if (_TestResultID_SeqNr.TryGetValue(millRes.TestResultID, out testSeqNr) == false)
                {
                    continue;
                }

                GraphMill dataItem = new GraphMill(millRes) { DateDone = testDateDone, SeqNr = testSeqNr };
                if (dataItem != null)
                {
                    _millItems.Add(dataItem);
                }
            }

            _ExerciseID_IsInit[exerciseID] = true;
        }

        /// <summary>
        /// Example: with cached points for exercise 5 from results 10, 11 and 12 and
        /// selectedTestResults {10, 12}, asking for 5 returns the two points from results 10 and
        /// 12.
        /// </summary>
        public List<IGraphPoint> GetVisibleGraphPoints(int testItemID, List<int> selectedTestResults)
        {
            InitialiseExercise(testItemID);

            var graphPoints =
                (from s in _millItems
                 where s.ExerciseID == testItemID && selectedTestResults.Contains(s.TestResultID)
                 select s).ToList<IGraphPoint>();

            return graphPoints;
        }
    }
    #endregion
}
