using System;
using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the various tables for Test Results of the DB.
    /// </summary>
    public interface ITestResultRepository : IGenericRepository<TestResult>
    {
        /// <summary>
        /// Gets the last result for a one rep maximum test.
        /// </summary>
        /// <param name="patientID">The patient's ID.</param>
        /// <param name="exerciseID">The ID of the exericse.</param>
        int GetPatientLast1RMResistance(int patientID, int exerciseID);

        /// <summary>
        /// Gets the last result for a one rep maximum test.
        /// </summary>
        /// <param name="patientID">The patient ID.</param>
        /// <param name="exerciseID">The ID of the exericse.</param>
        /// <param name="oneRMDate">The date of the test.</param>
        int GetPatientLast1RMValue(int patientID, int exerciseID, out DateTime oneRMDate);

        /// <summary>
        /// Gets the last result for the mill motion test.
        /// </summary>
        /// <param name="patientID">The patient ID.</param>
        /// <param name="exerciseID">The ID of the exericse.</param>
        MilltestResult GetPatientLastMillTestResult(int patientID, int exerciseID);

        /// <summary>
        /// Gets the last result for the general motion test.
        /// </summary>
        /// <param name="patientID">The patient ID.</param>
        /// <param name="exerciseID">The ID of the exercise.</param>
        MotiontestResult GetPatientLastMotionTestResult(int patientID, int exerciseID);

        /// <summary>
        /// Gets all test results of a specified indication, ordered by the date.
        /// Newest is first.
        /// </summary>
        /// <param name="indID">The indication ID.</param>
        /// <param name="orderedTests">When the method returns, contains a list with all test.</param>
        /// <returns>An error code.</returns>
        ErrorCodeApp GetDateOrderedTestResultsByIndID(int indID, out List<TestResult> orderedTests);

        /// <summary>
        /// Gets all test results for a patient, ordered by the date.
        /// Newest is first. If the patient has no tests, the list returned is empty, this is NOT an error!
        /// </summary>
        /// <param name="patientID">The patient ID.</param>
        /// <param name="orderedTests">All available tests for the patient</param>
        /// <returns>An error code.</returns>
        ErrorCodeApp GetDateOrderedTestResultsByPatientID(int patientID, out List<TestResult> orderedTests);

        /// <summary>
        /// Gets an ordered list of the series of the strength test for a given test result ID.
        /// The sereis are in ascending order of their sequence numbers.
        /// </summary>
        /// <param name="testResultID">The test result ID for which all the results should be fetched.</param>
        List<StrengthtestResult> GetOrderedStrengthTestResults(int testResultID);

        /// <summary>
        /// Gets an ordered list of the series of the Cardio test for a given test result ID.
        /// The sereis are in ascending order of their sequence numbers.
        /// </summary>
        /// <param name="testResultID">The test result ID for which all the results should be fetched.</param>
        List<CardiotestResult> GetOrderedCardioTestResults(int testResultID);

        /// <summary>
        /// Gets an ordered list of the series of the Mill test for a given test result ID.
        /// The sereis are in ascending order of their sequence numbers.
        /// </summary>
        /// <param name="testResultID">The test result ID for which all the results should be fetched.</param>
        List<MilltestResult> GetOrderedMillTestResults(int testResultID);

        /// <summary>
        /// Gets an ordered list of the series of the Motion test for a given test result ID.
        /// The sereis are in ascending order of their sequence numbers.
        /// </summary>
        /// <param name="testResultID">The test result ID for which all the results should be fetched.</param>
        List<MotiontestResult> GetOrderedMotionTestResults(int testResultID);

        /// <summary>
        /// Gets an ordered list of the series of the extra tests for a given test result ID.
        /// The sereis are in ascending order of their sequence numbers.
        /// </summary>
        /// <param name="testResultID">The test result ID for which all the results should be fetched.</param>
        List<ExtratestResult> GetOrderedExtraTestResults(int testResultID);

        /// <summary>
        /// Gets if results exist for an indication with the specified ID
        /// </summary>
        /// <param name="indicationID">The ID of the indication</param>
        bool DoResultsExistForIndication(int indicationID);

        /// <summary>
        /// Gets the list of exercise IDs (including CC measurement, if any is specified) for a given test ID.
        /// </summary>
        /// <param name="testID">Specifies the test whose exercises are to be read.</param>
        /// <param name="exerIDs">When the method returns, contains the list of exercise IDs, including CC measurement, if any is specified.</param>
        /// <returns>Returncode</returns>
        ErrorCodeApp GetExerciseIDList(int testID, out List<int> exerIDs);

        /// <summary>
        /// Gets the list of extra test IDs for a given test ID.
        /// </summary>
        /// <param name="testID">Specifies the test whose extra tests are to be read.</param>
        /// <param name="extraIDs">When the method returns, contains the list of extra test IDs</param>
        /// <returns>Returncode</returns>
        ErrorCodeApp GetExtraTestIDList(int testID, out List<int> extraIDs);
    }
}
