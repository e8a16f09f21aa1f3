/*
 * Reads a patient's stored fitness test results through the inherited Context. Patient-level
 * queries first collect the patient's indication IDs, then filter TestResults by them, so every
 * patient lookup goes through Indications. The "latest" getters order matching sub-results by
 * their parent's DoneDate and keep the last one. They return 0 or null when nothing matches or
 * when any exception occurs, after logging it. List getters report an ErrorCodeApp code and fill
 * an out list, while the per-test sub-result getters have no exception handling and let failures
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Interfaces;
using static LorraZo.Controller.Logger;
using System.Data;
using System.Data.Entity.Core;

namespace LorraZo.DataAccess.Repositories
{
    public class TestResultRepository : GenericRepository<LorraZo.Model.TestResult>, ITestResultRepository
    {

        /// <summary>
        /// The context is passed unchanged to GenericRepository, whose Context property every query
        /// below uses; this class keeps no state of its own, so its methods can be called in any
        /// order.
        /// </summary>
        public TestResultRepository(Model.BelroNorEntities context) : base(context) { }

        /// <summary>
        /// Gets the last entered resistance for the required patient-exercise test.
        /// </summary>
        /// <param name="patientID">ID of the patinet</param>
        /// <param name="exerciseID">ID of the exercise.</param>
        /// <returns>Last entered resistance. If not present then 0 returned</returns>
        public int GetPatientLast1RMResistance(int patientID, int exerciseID)
        {
            int resistance;
            LorraZo.Model.StrengthtestResult resTest;

            try
            {
                // Zero is the value returned when the patient has no strength result for this
                // exercise.
                resistance = 0;

                // Materialising the indication IDs first lets the later Contains become an SQL IN
                // list; a patient with no indications gives an empty list, no matches and a result
                // of 0.
                var indIDs = (from i in Context.Indications where i.PatientID == patientID select i.IndicationID).ToList();

                // Each strength row is flattened out of its parent TestResult and sorted ascending
                // by the parent's DoneDate. LastOrDefault runs in memory after AsEnumerable, so
                // every matching row is fetched and the newest is kept. For example, rows done on
                // day 1 and day 9 give the day-9 row's Resistance. When two rows share a DoneDate,
                // the database's order decides which one comes last.
                resTest = (from r in Context.TestResults where indIDs.Contains(r.IndicationID) from s in r.strengthtest_results where s.ExerciseID == exerciseID orderby s.test_results.DoneDate select s).AsEnumerable().LastOrDefault();

                if (resTest != null)
                {
                    resistance = resTest.Resistance;
                }

                return resistance;
            }
            catch (EntityException e)
            {
                // Errors are logged and mapped to 0, the same value as "no result", so callers
                // cannot tell a failure from an empty history.
                ErrorLogFile.LogException(e);
                return 0;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
        }

        /// <summary>
        /// Gets the last entered 1RM value and the date it was calculated for the required patient, exercise.
        /// </summary>
        /// <param name="patientID">ID of the patient</param>
        /// <param name="exerciseID">ID of the exercise.</param>
        /// <param name="oneRMDate">Date 1RM value was calculated</param>
        /// <returns>Last entered 1RM value. If not present then 0 returned.</returns>
        public int GetPatientLast1RMValue(int patientID, int exerciseID, out DateTime oneRMDate)
        {
            // The out parameter must be assigned on every path, including both catch blocks, so it
            // is set up front to DateTime.MinValue; callers see that date whenever 0 is returned.
            oneRMDate = new DateTime(1, 1, 1);

            LorraZo.Model.StrengthtestResult resTest;

            try
            {
                var indIDs = (from i in Context.Indications where i.PatientID == patientID select i.IndicationID).ToList();

                // Same selection as GetPatientLast1RMResistance, so against unchanged data both
                // methods read the same newest strength row.
                resTest = (from r in Context.TestResults where indIDs.Contains(r.IndicationID) from s in r.strengthtest_results where s.ExerciseID == exerciseID orderby s.test_results.DoneDate select s).AsEnumerable().LastOrDefault();

                if (resTest != null)
                {
                    // The date comes from the parent TestResult's DoneDate, not from the strength
                    // row itself.
                    oneRMDate = resTest.test_results.DoneDate;
                    return resTest.OneRM;
                }

                return 0;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
        }

        /// <summary>
        /// Gets the last mill test result for the required patient, exercise.
        /// </summary>
        /// <param name="patientID">ID of the patient</param>
        /// <param name="exerciseID">ID of the exercise</param>
        /// <returns>MilltestResults object for last result. Null if not present or error.</returns>
        public LorraZo.Model.MilltestResult GetPatientLastMillTestResult(int patientID, int exerciseID)
        {
            LorraZo.Model.MilltestResult oneMT;

            try
            {
                oneMT = null;

                var indIDs = (from i in Context.Indications where i.PatientID == patientID select i.IndicationID).ToList();

                // Same newest-by-DoneDate selection, this time over milltest_results; the result
                // is null when the patient has no mill result for this exercise.
                oneMT = (from r in Context.TestResults where indIDs.Contains(r.IndicationID) from m in r.milltest_results where m.ExerciseID == exerciseID orderby m.test_results.DoneDate select m).AsEnumerable().LastOrDefault();

                return oneMT;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Gets the last motion test result for the required patient, exercise.
        /// </summary>
        /// <param name="patientID">ID of the patient</param>
        /// <param name="exerciseID">ID of the exercise</param>
        /// <returns>MotionResults object for last result. Null if not present or error.</returns>
        public LorraZo.Model.MotiontestResult GetPatientLastMotionTestResult(int patientID, int exerciseID)
        {
            LorraZo.Model.MotiontestResult oneMoT;

            try
            {
                oneMoT = null;

                var indIDs = (from i in Context.Indications where i.PatientID == patientID select i.IndicationID).ToList();

                // Same newest-by-DoneDate selection over motiontest_results; the result is null
                // when nothing matches.
                oneMoT = (from r in Context.TestResults where indIDs.Contains(r.IndicationID) from m in r.motiontest_results where m.ExerciseID == exerciseID orderby m.test_results.DoneDate select m).AsEnumerable().LastOrDefault();

                return oneMoT;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Gets the testResults for the indication ID.
        /// </summary>
        /// <param name="indID">Requested ind ID.</param>
        /// <param name="orderedTests">List of test results ordered by done date</param>
        public LorraZo.Model.ErrorCodeApp GetDateOrderedTestResultsByIndID(int indID, out List<LorraZo.Model.TestResult> orderedTests)
        {
            // IDs of zero or below are logged and give a null list while still returning Success,
            // so callers must check the list for null as well as checking the code.
            if (indID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " + this.ToString() + ": GetDateOrderedTestResultsByIndID(): indID=" + indID);
                orderedTests = null;
                return LorraZo.Model.ErrorCodeApp.NONE;
            }

            try
            {
                // An indication with no tests yields an empty list, not null; the results are
                // sorted ascending, so the oldest comes first.
                orderedTests = (from t in Context.TestResults where t.IndicationID == indID orderby t.DoneDate select t).ToList();
                return LorraZo.Model.ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                orderedTests = null;
                return LorraZo.Model.ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                orderedTests = null;
                return LorraZo.Model.ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Same contract as GetDateOrderedTestResultsByIndID, but it covers every indication of the
        /// patient.
        /// </summary>
        public LorraZo.Model.ErrorCodeApp GetDateOrderedTestResultsByPatientID(int patientID, out List<LorraZo.Model.TestResult> orderedTests)
        {
            if (patientID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " + this.ToString() + ": GetDateOrderedTestResultsByPatientID(): patientID=" + patientID);
                orderedTests = null;
                return LorraZo.Model.ErrorCodeApp.NONE;
            }

            try
            {
                var indIDs = (from i in Context.Indications where i.PatientID == patientID select i.IndicationID).ToList();

                // Results from different indications are merged and interleaved by DoneDate rather
                // than grouped per indication; a patient without indications gets an empty list
                // and Success.
                orderedTests = (from t in Context.TestResults where indIDs.Contains(t.IndicationID) orderby t.DoneDate select t).ToList();
                return LorraZo.Model.ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                orderedTests = null;
                return LorraZo.Model.ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                orderedTests = null;
                return LorraZo.Model.ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        #region Sub test getters

        /// <summary>
        /// Gets the strength test results contained in one testResult, ordered ascending by exercise ID.
        /// </summary>
        /// <param name="testResultID">parent TestResult record ID.</param>
        /// <returns>Ordered list of strength test results.</returns>
        public List<LorraZo.Model.StrengthtestResult> GetOrderedStrengthTestResults(int testResultID)
        {
            // There is no try/catch here, so database errors propagate to the caller. An unknown
            // testResultID gives an empty list.
            var results = (from t in Context.StrengthtestResults where 
                         t.TestResultID == testResultID orderby t.ExerciseID select t).ToList();

            return results;
        }

        /// <summary>
        /// Gets the cardio test results contained in one testResult, ordered ascending by exercise ID.
        /// </summary>
        /// <param name="testResultID">parent TestResult record ID.</param>
        /// <returns>Ordered list of cardio test results.</returns>
        public List<LorraZo.Model.CardiotestResult> GetOrderedCardioTestResults(int testResultID)
        {
            // Same pattern as the strength getter: errors propagate, and an unknown parent ID
            // gives an empty list.
            var results = (from t in Context.CardiotestResults where 
                         t.TestResultID == testResultID orderby t.ExerciseID select t).ToList();

            return results;
        }

        /// <summary>
        /// Gets the mill test results contained in one testResult, ordered ascending by exercise ID.
        /// </summary>
        /// <param name="testResultID">parent TestResult record ID.</param>
        /// <returns>Ordered list of mill test results.</returns>
        public List<LorraZo.Model.MilltestResult> GetOrderedMillTestResults(int testResultID)
        {
            // Same pattern for mill results, sorted by ExerciseID.
            var results = (from t in Context.MilltestResults where 
                         t.TestResultID == testResultID orderby t.ExerciseID select t).ToList();

            return results;
        }

        /// <summary>
        /// Gets the motion test results contained in one testResult, ordered ascending by exercise ID.
        /// </summary>
        /// <param name="testResultID">parent TestResult record ID.</param>
        /// <returns>Ordered list of motion test results.</returns>
        public List<LorraZo.Model.MotiontestResult> GetOrderedMotionTestResults(int testResultID)
        {
            // Same pattern for motion results, sorted by ExerciseID.
            var results = (from t in Context.MotiontestResults where 
                         t.TestResultID == testResultID orderby t.ExerciseID select t).ToList();

            return results;
        }

        /// <summary>
        /// Gets the extra test results contained in one testResult, ordered ascending by extra test ID.
        /// </summary>
        /// <param name="testResultID">parent TestResult record ID.</param>
        /// <returns>Ordered list of extra test results.</returns>
        public List<LorraZo.Model.ExtratestResult> GetOrderedExtraTestResults(int testResultID)
        {
            // Extra results are keyed by ExtraTestID rather than ExerciseID, so they are sorted by
            // that ID instead.
            var results = (from t in Context.ExtratestResults where 
                         t.TestResultID == testResultID orderby t.ExtraTestID select t).ToList();

            return results;
        }
        #endregion

        /// <summary>
        /// Checks if tests have been performed for the given indication ID.
        /// </summary>
        /// <param name="indicationID">ID to check for</param>
        /// <returns>True - tests exists</returns>
        public bool DoResultsExistForIndication(int indicationID)
        {
            // Non-positive IDs are answered without querying the database.
            if (indicationID <= 0) 
            {
                return false;
            }

            try
            {
                // FirstOrDefault asks the database for at most one row, which is enough to answer
                // the existence question.
                LorraZo.Model.TestResult tr = (from t in Context.TestResults where t.IndicationID == indicationID select t).FirstOrDefault();

                if (tr != null) 
                {
                   return true;
                }
            }
            catch (EntityException e)
            {
                // A failure reads as false, exactly like an indication that has no tests.
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Gets the exerciseIDs for the testID from all exercise tables.
        /// </summary>
        /// <param name="testID">Test ID according to which result exists</param>
        /// <param name="exerIDs">List of exercise IDs</param>
        public LorraZo.Model.ErrorCodeApp GetExerciseIDList(int testID, out List<int> exerIDs)
        {
            // A non-positive testID returns Success with a null list, not an empty one.
            if (testID <= 0)
            {
                exerIDs = null;
                return LorraZo.Model.ErrorCodeApp.NONE;
            }
            try
            {
                // IDs are appended table by table in the order strength, cardio, mill, motion, and
                // they are not de-duplicated, so an exercise present in two tables appears twice.
                // Extra tests are left to GetExtraTestIDList. Find checks the context's tracked
                // entities before the database, so the repeated lookups reuse the entity loaded by
                // the first. If no TestResult has this ID, Find returns null and the member access
                // throws, which the general catch reports as DBFailure.
                exerIDs = new List<int>();
                exerIDs.AddRange(Context.TestResults.Find(testID).strengthtest_results.Select(t => t.ExerciseID).ToList());
                exerIDs.AddRange(Context.TestResults.Find(testID).cardiotest_results.Select(t => t.ExerciseID).ToList());
                exerIDs.AddRange(Context.TestResults.Find(testID).milltest_results.Select(t => t.ExerciseID).ToList());
                exerIDs.AddRange(Context.TestResults.Find(testID).motiontest_results.Select(t => t.ExerciseID).ToList());
                return LorraZo.Model.ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                exerIDs = null;
                return LorraZo.Model.ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                exerIDs = null;
                return LorraZo.Model.ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Gets the extraTestIDs for the testID from the extratest table.
        /// </summary>
        /// <param name="testID">Test ID according to which result exists</param>
        /// <param name="extraIDs">List of extra test IDs</param>
        public LorraZo.Model.ErrorCodeApp GetExtraTestIDList(int testID, out List<int> extraIDs)
        {
            if (testID <= 0)
            {
                extraIDs = null;
                return LorraZo.Model.ErrorCodeApp.NONE;
            }
            try
            {
                // If no TestResult has this ID, Find returns null, the member access throws, and
                // the caller receives DBFailure with a null list.
                var t = Context.TestResults.Find(testID).extratest_results;
                // The IDs keep the collection's own order; no sorting is applied, unlike
                // GetOrderedExtraTestResults.
                extraIDs = t.Select(e => e.ExtraTestID).ToList();
                return LorraZo.Model.ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                extraIDs = null;
                return LorraZo.Model.ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                extraIDs = null;
                return LorraZo.Model.ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }
    }
}
