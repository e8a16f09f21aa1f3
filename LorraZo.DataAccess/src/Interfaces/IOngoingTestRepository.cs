using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access of the ongoing tests.
    /// </summary>
    public interface IOngoingTestRepository : IGenericRepository<OngoingTest>
    {
        /// <summary>
        /// Checks if a given ID exists
        /// </summary>
        /// <param name="ongoingTestID">The id of the ongoing test to be checked.</param>
        /// <param name="exists">OUTPUT: True, if yes, otherwise false.</param>
        ErrorCodeApp OngoingTestExists(int ongoingTestID, out bool exists);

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

        /// <summary>
        /// Gets the indication ID that belongs to a test.
        /// </summary>
        /// <param name="testID">specify the indication for this test.</param>
        /// <param name="indID">return the indication ID</param>
        ErrorCodeApp GetIndicationIDByTestID(int testID, out int indID);
    }
}
