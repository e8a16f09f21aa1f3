/*
 * Contract for machine lookups, built on the generic insert, delete, update and get operations for
 * Machine. Most members take a machine ID, and some take an exercise ID and resolve it to its
 * machine. They return names, device type, series type, precisions, quantity IDs and exercise
 * lists, optionally limited to what is in the gym. Most methods return their value directly.
 * GetMachineName also has an overload that returns ErrorCodeApp with the name as an out argument,
 * so callers can tell a failed read from an ordinary result. Several gym queries come in pairs
 * returning either IDs or full Machine or Exercise entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the Machine table of the DB.
    /// </summary>
    public interface IMachineRepository : IGenericRepository<Machine>
    {
        /// <summary>
        /// Get a whole machine for ID.
        /// </summary>
        /// <param name="machineID"></param>
        Machine GetMachine(int machineID);

        /// <summary>
        /// Get a whole machine for exercise ID.
        /// </summary>
        /// <param name="exerciseID"></param>
        Machine GetByExerciseID(int exerciseID);

        /// <summary>
        /// Get machine name for ID.
        /// </summary>
        /// <param name="machineID"></param>
        string GetMachineShortName(int machineID);

        /// <summary>
        /// Get machine (full)name for ID.
        /// </summary>
        /// <param name="machineID"></param>
        string GetMachineName(int machineID);

        /// <summary>
        /// Get machine short name for exercise ID.
        /// </summary>
        /// <param name="exerciseID"></param>
        string GetMachineShortNameByExerciseID(int exerciseID);

        /// <summary>
        /// Get machine name for exercise ID.
        /// </summary>
        /// <param name="exerciseID"></param>
        string GetMachineNameByExerciseID(int exerciseID);

        /// <summary>
        /// Get strength machine name with more infos.
        /// </summary>
        /// <param name="machineID">The ID of the machine.</param>
        string GetStrengthMachineDisplayName(int machineID);

        /// <summary>
        /// For a given machine ID, the type of training device is returned.
        /// </summary>
        /// <param name="machineID">ID of the machine.</param>
        /// <returns>Type of the device.</returns>
        TypeDevice GetMachineType(int machineID);

        /// <summary>
        /// Gets the series type for a given machine ID.
        /// In case of an error during data base access, SeriesType.NONE is returned.
        /// </summary>
        /// <param name="machineID">ID of the machine.</param>
        /// <returns>Type of series for the machine.</returns>
        SeriesType GetSeriesTypeFromMachine(int machineID);

        /// <summary>
        /// Gets the series type for a given exercise ID.
        /// In case of an error during data base access, SeriesType.NONE is returned.
        /// </summary>
        /// <param name="exerciseID">ID of the exercise.</param>
        /// <returns>Type of the series.</returns>
        SeriesType GetSeriesTypeFromExercise(int exerciseID);

        /// <summary>
        /// Retrieves all Exercise IDs for the machine.
        /// </summary>
        /// <param name="machineID">ID of the machine</param>
        /// <returns>List of all Exercise IDs assigned to this machine.</returns>
        List<int> GetExerciseIDsForMachine(int machineID);

        /// <summary>
        /// Retrieves all Exercise IDs for the machine in the gym.
        /// </summary>
        /// <param name="machineID">ID of the machine</param>
        /// <returns>List of all Exercise IDs in the gym assigned to this machine.</returns>
        List<int> GetExerciseIDsInGymForMachine(int machineID);

        /// <summary>
        /// Retrieves all exercises for the machine.
        /// </summary>
        /// <param name="machineID">ID of the machine</param>
        /// <returns>List of all exercises assigned to this machine.</returns>
        List<Exercise> GetAllExercisesForMachine(int machineID);

        /// <summary>
        /// Retrieves all exercises for the machine in the gym.
        /// </summary>
        /// <param name="machineID">ID of the machine</param>
        /// <returns>List of all exercises assigned to this machine.</returns>
        List<Exercise> GetExercisesInGymForMachine(int machineID);

        /// <summary>
        /// Gets the name for a given Machine ID
        /// </summary>
        /// <param name="machineID">The Machine ID</param>
        /// <returns>The machine name</returns>
        ErrorCodeApp GetMachineName(int machineID, out string name);

        /// <summary>
        /// Gets if a machine is in the gym.
        /// </summary>
        /// <param name="machineID">The ID of the machine.</param>
        /// <returns>If the machine is in the gym</returns>
        bool IsMachineInGym(int machineID);

        /// <summary>
        /// Checks if the machine specified by the machine ID contains any exercise in the gym.
        /// </summary>
        /// <param name="machineID">The machine ID.</param>
        bool ContainsExercisesInGym(int machineID);

        /// <summary>
        /// Checks whether the exercises of a machine have at least 2 different quantities specified in the parameter.
        /// </summary>
        /// <param name="machineID">The ID of the machine.</param>
        /// <param name="q1">QuantityID to be checked for being part of the quantities of the exercises of the specified machine.</param>
        /// <param name="q2">QuantityID to be checked for being part of the quantities of the exercises of the specified machine.</param>
        bool MultipleExersWithQuantities(int machineID, QuantityID q1, QuantityID q2);

        /// <summary>
        /// Returns whole Quantity entities for the machine's secondary quantities, not QuantityID
        /// values like MultipleExersWithQuantities or GetDistanceQuanID, so callers get name and
        /// unit data along with the ID.
        /// </summary>
        List<Quantity> GetSecondaryQuantitiesForMachine(int machineID);

        /// <summary>
        /// Retrieves all machines in gym
        /// </summary>
        List<int> GetMachineIDsInGym();
      
        /// <summary>
        /// Retrieves all devices of a defined type in gym
        /// </summary>
        List<int> GetMachineIDsInGym(TypeDevice typeDevice);

        /// <summary>
        /// Retrieves all devices of a defined type in gym
        /// </summary>
        List<Machine> GetMachinesInGym(TypeDevice typeDevice);

        /// <summary>
        /// Retrieves all strength machines in gym, filtering out the ones with no exercise.
        /// </summary>
        List<MachineDetail> GetStrengthProtocolMachinesInGym();

        /// <summary>
        /// Retrieves all cardio machines in gym, filtering out the ones which do not support heart rate protocol.
        /// </summary>
        List<MachineDetail> GetCardioHRProtocolMachinesInGym();

        /// <summary>
        /// Retrieves all machines in gym of the specified type.
        /// If no TypeDevice is specified, all machines are retieved.
        /// </summary>
        List<Machine> Entire_GetMachinesOfType(TypeDevice machineType);

        /// <summary>
        /// Retrieves all machines in gym.
        /// If no TypeDevice is specified, all machines are retieved.
        /// </summary>
        List<Machine> GetAllMachinesInGym();

        /// <summary>
        /// Returns the exercise icon, if preselected, i.e. exactly one exercise is selected for a given machine in the gym.
        /// </summary>
        /// <param name="machineID">The ID of the machine which defines the exercises to choose from</param>
        string PreselectExerciseIcon(int machineID);

        /// <summary>
        /// Returns the default 1RM, if preselected, i.e. exactly one retlated exercises is selected for a given machine in the gym.
        /// </summary>
        /// <param name="machineID">Specivies for which machine the default 1RM of the (exactly one) exercise should be returned.</param>
        int PreselectDef1RM(int machineID);

        /// <summary>
        /// Gets the dist precision for a given machine ID.
        /// </summary>
        /// <param name="machineID">which machine`?</param>
        int GetDistPrecision(int machineID);

        /// <summary>
        /// Gets the quantity precision for a given machine ID.
        /// </summary>
        /// <param name="machineID">which machine is this query about?</param>
        /// <param name="quanID">which quantity is this query about?</param>
        int GetQuantityPrecision(int machineID, QuantityID quanID);

        /// <summary>
        /// Get the distance quantity ID for a given machine ID.
        /// </summary>
        /// <param name="machineID">which machine is this query about?</param>
        QuantityID GetDistanceQuanID(int machineID);
    }
}
