using System;
using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;
namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the Exercise table of the DB.
    /// </summary>
    public interface IExerciseRepository : IGenericRepository<Exercise>
    {
        /// <summary>
        /// Gets all exercises in a dictionary with ExerciseID and MachineID associations.
        /// </summary>
        /// <returns>A dictionary of ExerciseID and MachineID</returns>
        Dictionary<int, int> GetMapping_ExerciseID_MachineID();

        /// <summary>
        /// Gets all exercises with the primary quantity settings.
        /// </summary>
        /// <returns> A dictionary. The key is the exercise ID. The value is the corresponding MachineQuantity.</returns>
        Dictionary<int, MachineQuantity> GetMapping_Exercise_PrimaryQuantity();


        /// <summary>
        /// Gets all exercises with the series type settings.
        /// </summary>
        /// <returns> A dictionary. The key is the exercise ID. The value is the corresponding SeriesType.</returns>
        Dictionary<int, SeriesType> GetMapping_Exercise_SeriesType();


        /// <summary>
        /// Get the exercise display name for an exercise with the specified ID.
        /// </summary>
        /// <param name="exerciseID">The ID of the exercise.</param>
        string GetExerciseDisplayName(int exerciseID);

        /// <summary>
        /// Get the exercise short name for an exercise with the specified ID.
        /// </summary>
        /// <param name="exerciseID">The ID of the exercise.</param>
        string GetExerciseShortName(int exerciseID);

        /// <summary>
        /// Get the exercise name for an exercise with the specified ID.
        /// </summary>
        /// <param name="exerciseID">The ID of the exercise.</param>
        string GetExerciseName(int exerciseID);

        /// <summary>
        /// Gets if an exercise is in the gym.
        /// </summary>
        /// <param name="exerciseID">The ID of the exercise.</param>
        /// <returns>If the exercise with its machine is in the gym</returns>
        bool IsExerciseInGym(int exerciseID);

        /// <summary>
        /// Gets the exercise detail for a given exercise ID
        /// </summary>
        /// <param name="exerciseID">The ID of the exercise.</param>
        ExerciseDetail GetExerciseDetail(int exerciseID);

        /// <summary>
        /// Gets the QuantityID for the secondary quantity, if any, for an exercise.
        /// </summary>
        /// <param name="exerciseID">The ID of the exercise.</param>
        /// <returns>Thr QuantityID of the secondary quantity.</returns>
        QuantityID GetSecondaryQuantityForExercise(int exerciseID);

        /// <summary>
        /// Resolves the CC machine ID if the exercise can be done on multiple machines.
        /// </summary>
        int GetCCMachineID(int exerciseID, int defaultCCMachineID);

        /// <summary>
        /// Get the precision of the 1 RM value for testing for an exercise.
        /// </summary>
        /// <param name="exerciseID">The number of the exercise.</param>
        int GetOneRMPrecisionForExer(int exerciseID);

        /// <summary>
        /// Gets the primay quantity precision for a given exercise ID
        /// </summary>
        /// <param name="exerciseID">The id of the exercise for which the precision should be retrieved.</param>
        int GetPrimQuanPrecisionForExer(int exerciseID);

        /// <summary>
        /// Gets the secondary quantity precision for a given exercise ID
        /// </summary>
        /// <param name="exerciseID">The id of the exercise for which the precision should be retrieved.</param>
        int GetSecondQuanPrecisionForExer(int exerciseID);

        /// <summary>
        /// Gets the distance precision for a given exercise ID
        /// </summary>
        /// <param name="exerciseID">The id of the exercise for which the precision should be retrieved.</param>
        int GetDistPrecisionForExer(int exerciseID);

        /// <summary>
        /// Gets the work precision for a given exercise ID
        /// </summary>
        /// <param name="exerciseID">The id of the exercise for which the precision should be retrieved.</param>
        int GetWorkPrecisionForExer(int exerciseID);

        /// <summary>
        /// Gets the distance quantity ID for a given exercise ID
        /// </summary>
        /// <param name="exerciseID">The id of the exercise for which the distance id should be retrieved.</param>
        QuantityID GetDistQuanIDForExer(int exerciseID);

        /// <summary>
        /// Retrieves all exercises for the machine in the gym
        /// </summary>
        /// <param name="machineType">Type of the machine</param>
        /// <returns>List of all exercises assigned to this machine.</returns>
        List<Exercise> GetAllExercisesForMachinesInGymOfType(TypeDevice machineType);

        /// <summary>
        /// Gets the next available exercise ID based on the CustomID setting of the system
        /// </summary>
        int GetNextAvailableExerciseID();

        /// <summary>
        /// Checks whether an exercise id is used in the exercise lookup table or as a secondary quantity exercise
        /// </summary>
        /// <param name="exerciseID">The id of the exercise to be checked</param>
        bool ExerciseIDInUse(int exerciseID);
    }
}
