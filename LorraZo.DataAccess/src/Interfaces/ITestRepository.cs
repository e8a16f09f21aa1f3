using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the cardio tests table of the DB.
    /// </summary>
    public interface ITestRepository : IGenericRepository<CardioTest>
    {
        /// <summary>
        /// Gets all cardio tests (for machines in gym) from the DB.
        /// </summary>
        List<CardioTest> GetAllCardioTestsForMachinesInGym();

        /// <summary>
        /// Gets the complete cardio test from the DB.
        /// </summary>
        /// <param name="exerciseID">The exericse id of the test to get.</param>
        CardioTest GetCardioTest(int exerciseID);

        /// <summary>
        /// Gets which cardio test to use for a machine.
        /// </summary>
        /// <returns>A dictionary object with the exercise ID and the ID of the machine with which the measurements are done.</returns>
        Dictionary<int, int> GetMapping_CardioTestID_MachineID();

        /// <summary>
        /// Gets the primary quantity ID which is to be measured by the cardio test.
        /// </summary>
        /// <returns>Gets a dictionary object with the exercise ID and the quantity ID which is to be measured.</returns>
        Dictionary<int, MachineQuantity> GetMapping_CardioTest_PrimaryQuantity();

        /// <summary>
        /// Gets the series Types (time/load adjusted) for the measurements to take.
        /// </summary>
        /// <returns>A dictionary object with the exercise ID and the measurement value type.</returns>
        Dictionary<int, SeriesType> GetMapping_CardioTest_SeriesType();

        /// <summary>
        /// Gets the display name of the test, i.e. the name of the exercise.
        /// </summary>
        /// <param name="exerciseID">The exercise ID of the cardio test.</param>
        string GetCardioTestDisplayName(int exerciseID);

        /// <summary>
        /// Checks if the cardio test is using a machine in the gym.
        /// </summary>
        /// <param name="testID">The cardio test ID.</param>
        bool IsCardiotestInGym(int testID);

        /// <summary>
        /// Get the display name of a strength test with maximum details.
        /// </summary>
        /// <param name="exerciseID">ID of the exercise.</param>
        string GetStrengthTestDisplayName(int exerciseID);

        /// <summary>
        /// Gets the default 1RM for an exercise.
        /// </summary>
        /// <param name="exerciseID">The ID of the exercise.</param>
        int GetDefault1RM(int exerciseID);

        /// <summary>
        /// Gets all the exercise IDs to test for a machine which are in the gym.
        /// </summary>
        /// <param name="machineID">the ID of the machine.</param>
        List<int> GetTestableExerIDsForMachineInGym(int machineID);

        /// <summary>
        /// Gets the short name for a test.
        /// </summary>
        /// <param name="exerciseID">The ID of the exercise.</param>
        string GetTestShortName(int exerciseID);

        /// <summary>
        /// Gets all the exercise IDs and shortnames for the exercise tests.
        /// </summary>
        Dictionary<int, string> GetMapping_ExerID_TestName();
    }
}
