using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the ExtraTest table of the DB.
    /// </summary>
    public interface IExtraTestRepository : IGenericRepository<ExtraTest>
    {
        /// <summary>
        /// Gets all extra tests in the system.
        /// </summary>
        /// <returns>A list of extra tests.</returns>
        List<ExtraTest> GetAllExtraTests();

        /// <summary>
        /// Gets all extra tests in the gym.
        /// </summary>
        /// <returns>A list of extra tests in the gym.</returns>
        List<ExtraTest> GetAllExtraTestsInGym();

        /// <summary>
        /// GetS a specific extra test for a given ID.
        /// </summary>
        /// <param name="extraTestID">The id of the extra test to get.</param>
        /// <returns>The extra test for the ID</returns>
        ExtraTest GetExtraTestByID(int extraTestID);

        /// <summary>
        /// GetExtraTestByID but only the name of the test.
        /// </summary>
        /// <param name="extraTestID">The id of the extra test.</param>
        /// <returns>The name of the test.</returns>
        string GetNameByID(int extraTestID);
        /// <summary>
        /// GetExtraTestByID but only the unit of the test.
        /// </summary>
        /// <param name="extraTestID">The id of the extra test.</param>
        /// <returns>The unit of the test.</returns>
        string GetUnitByID(int extraTestID);
        /// <summary>
        /// GetExtraTestByID but the name and unit of the test in the form 'name [unit]' or 'name' if the unit is empty.
        /// </summary>
        /// <param name="extraTestID">The id of the extra test.</param>
        /// <returns>The name of the test.</returns>
        string GetExtraTestDisplayName(int extraTestID);

        /// <summary>
        /// Gets all extra tests.
        /// </summary>
        /// <returns>A mapping of the ID of an extra test to the name of the test.</returns>
        Dictionary<int, string> GetMapping_ExtraID_TestName();

        /// <summary>
        /// Checks if an extra test id is used in the extra test lookup table
        /// </summary>
        /// <param name="extraTestID">The id of the extra test to be checked</param>
        bool ExtraTestIDInUse(int extraTestID);
    }
}
