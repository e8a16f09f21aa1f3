using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access of the favorite tests.
    /// </summary>
    public interface IFavTestRepository : IGenericRepository<FavTest>
    {
        /// <summary>
        /// Gets the list of exercise IDs (including CC measurement, if any is specified) for a given test ID.
        /// The exercises start with a sequence number of 1
        /// </summary>
        /// <param name="testID">Specifies the test whose exercises are to be read.</param>
        /// <param name="exerIDs">When the method returns, contains the list of exercise IDs, including CC measurement, if any is specified.</param>
        /// <returns>Returncode</returns>
        ErrorCodeApp GetExerciseIDList(int testID, out List<int> exerIDs);

        /// <summary>
        /// Gets the list of exercise IDs for a given test ID.
        /// The exercises start with a sequence number of 0
        /// </summary>
        /// <param name="testID">Specifies the test whose exercises are to be read.</param>
        /// <param name="extraIDs">When the method returns, contains the list of extra test IDs</param>
        /// <returns>Returncode</returns>
        ErrorCodeApp GetExtraTestIDList(int testID, out List<int> extraIDs);

        /// <summary>
        /// Get all tests defined in the system.
        /// </summary>
        /// <param name="tests">OUTPUT: When the method returns, contains a list of all tests.</param>
        ErrorCodeApp GetTests(out List<IPhysicalTest> tests);
    }
}
