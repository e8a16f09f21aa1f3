/*
 * Reads machine, exercise and quantity rows through the shared entity context and turns them into
 * names, enum values, ID lists, precisions and filtered machine summaries. Almost every method
 * follows one pattern: find a row by key with Find or filter with a LINQ query, derive a value,
 * and on any exception log it and return a fixed fallback such as null, an empty string, false,
 * zero or a default enum member. Lookups by exercise reach the machine through the exercise's
 * navigation property, so a missing exercise or machine shows up as an exception that ends in the
 * fallback. The methods share no state besides the context and need no particular call order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using System.Data.SqlClient;
using LorraZo.DataAccess.Interfaces;
using System.Data.Entity.Core;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    /// Machine-specific queries on top of the generic repository; every method reads through the
    /// inherited Context and none of them writes.
    /// </summary>
    public class MachineRepository : GenericRepository<Machine> ,IMachineRepository
    {

        /// <summary>
        /// The context is handed to the base class, and every query below runs through it, so all
        /// methods see the same tracked entities.
        /// </summary>
        public MachineRepository(BelroNorEntities context)
            : base(context)
        {
        }
       
        #region Lancer APP

        /// <summary>
        /// Returns null both when no machine has this key and when the lookup throws. Each method
        /// here catches EntityException first and then any other Exception; both branches log and
        /// return the same value.
        /// </summary>
        public Machine GetMachine(int machineID)
        {
            try
            {
                return Context.Machines.Find(machineID);
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;                
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// If no exercise has this ID, Find yields null and the .machine dereference throws; the
        /// general catch logs that and returns null.
        /// </summary>
        public Machine GetByExerciseID(int exerciseID)
        {
            try
            {
                // The machine comes through the exercise's navigation property, which loads the
                // related row when it is read.
                return Context.exercises.Find(exerciseID).machine;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// An unknown machine gives an empty string without logging, because the null check runs
        /// before the property is read.
        /// </summary>
        public string GetMachineShortName(int machineID)
        {
            try
            {
                var machine = Context.Machines.Find(machineID);
                return machine != null ? machine.ShortName : "";
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
        }

        /// <summary>
        /// Same lookup as the short-name method but returns the full Name; empty string for an
        /// unknown machine or on failure.
        /// </summary>
        public string GetMachineName(int machineID)
        {
            try
            {
                var machine = Context.Machines.Find(machineID);
                return machine != null ? machine.Name : "";
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
        }

        /// <summary>
        /// Unlike GetMachineShortName, there is no null check: a missing exercise throws inside the
        /// try and ends as an empty string after being logged.
        /// </summary>
        public string GetMachineShortNameByExerciseID(int exerciseID)
        {
            try
            {
                return Context.exercises.Find(exerciseID).machine.ShortName;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
        }

        public string GetMachineNameByExerciseID(int exerciseID)
        {
            try
            {
                return Context.exercises.Find(exerciseID).machine.Name;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);               
                return "";             
            }
        }

        /// <summary>
        /// Builds "ShortName Name", for example short name "A1" and name "Leg Press" give "A1 Leg
        /// Press". An unknown machine throws on the first Find and yields an empty string.
        /// </summary>
        public string GetStrengthMachineDisplayName(int machineID)
        {
            try
            {
                var shortName = Context.Machines.Find(machineID).ShortName;
                // The second Find uses the same key; DbSet.Find returns the entity already tracked
                // by the context, so this does not change the result.
                return shortName + " " + Context.Machines.Find(machineID).Name;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
        }

        /// <summary>
        /// Maps the stored CategoryID to a TypeDevice through MachineCategory.Convert. A missing
        /// machine or any failure falls back to TypeDevice.STRENGTH, so callers cannot tell an
        /// error from a real strength machine.
        /// </summary>
        public TypeDevice GetMachineType(int machineID)
        {
            try
            {
                int machineType = Context.Machines.Find(machineID).CategoryID;
                return MachineCategory.Convert(machineType);
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return TypeDevice.STRENGTH;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return TypeDevice.STRENGTH;
            }
        }

        /// <summary>
        /// The machine's Series string is mapped by SeriesTypeConversion; any failure, including an
        /// unknown machine, yields SeriesType.NONE.
        /// </summary>
        public SeriesType GetSeriesTypeFromMachine(int machineID)
        {
            try
            {
                string type = Context.Machines.Find(machineID).Series;
                return SeriesTypeConversion.Convert(type);
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return SeriesType.NONE;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return SeriesType.NONE;
            }
        }

        /// <summary>
        /// Same as GetSeriesTypeFromMachine but reaches the machine through the exercise; an
        /// unknown exercise also yields NONE.
        /// </summary>
        public SeriesType GetSeriesTypeFromExercise(int exerciseID)
        {
            try
            {
                string type = Context.exercises.Find(exerciseID).machine.Series;
                return SeriesTypeConversion.Convert(type);
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return SeriesType.NONE;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return SeriesType.NONE;
            }
        }

        /// <summary>
        /// Returns every exercise ID of the machine, whether in the gym or not. A machine with no
        /// exercises gives an empty list; an unknown machine throws on .exercises and returns null.
        /// </summary>
        public List<int> GetExerciseIDsForMachine(int machineID)
        {
            try
            {
                List<int> listExerciseIDs = new List<int>();
                var machine = Context.Machines.Find(machineID);
                listExerciseIDs = machine.exercises.Select(e => e.ExerciseID).ToList();
                return listExerciseIDs;

            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;                 
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Keeps only exercises whose InGym flag equals 1. Any other value counts as not in the
        /// gym.
        /// </summary>
        public List<int> GetExerciseIDsInGymForMachine(int machineID)
        {
            try
            {
                List<int> listExerIDsInGym = new List<int>();
                Machine machine = Context.Machines.Find(machineID);
                // The filter runs in memory over the machine's loaded exercise collection, not as
                // a database query.
                listExerIDsInGym = machine.exercises.Where(e => e.InGym == 1).Select(e => e.ExerciseID).ToList();
                return listExerIDsInGym;

            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the exercise entities themselves, not copies of them. The result is null for an
        /// unknown machine and empty for a machine without exercises.
        /// </summary>
        public List<Exercise> GetAllExercisesForMachine(int machineID)
        {
            try
            {
                List<Exercise> listExercises = new List<Exercise>();
                var machine = Context.Machines.Find(machineID);
                listExercises = machine.exercises.Select(e => e).ToList();
                return listExercises;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Entity version of GetExerciseIDsInGymForMachine, with the same InGym == 1 rule and the
        /// same null result for an unknown machine.
        /// </summary>
        public List<Exercise> GetExercisesInGymForMachine(int machineID)
        {
            try
            {
                List<Exercise> listExercises = new List<Exercise>();
                var machine = Context.Machines.Find(machineID);
                listExercises = machine.exercises.Where(e => e.InGym == 1).Select(e => e).ToList();
                return listExercises;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Status-code variant of GetMachineName. It reports NO_ERROR even when the machine does
        /// not exist, with name set to an empty string, and reports GENERAL_ERROR only when an
        /// exception is caught.
        /// </summary>
        public ErrorCodeApp GetMachineName(int machineID, out string name)
        {
            try
            {
                var machine = Context.Machines.Find(machineID);
                // The out parameter is assigned on every path, including both catch branches, as
                // C# requires before returning.
                name = machine != null ? machine.Name : "";
                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                name = "";
                return ErrorCodeApp.GEN_ERROR;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                name = "";
                return ErrorCodeApp.GEN_ERROR;
            }
        }

        /// <summary>
        /// True only when the machine exists and its InGym flag is exactly 1; an unknown machine
        /// and a failure both give false.
        /// </summary>
        public bool IsMachineInGym(int machineID)
        {
            try
            {
                var machine = Context.Machines.Find(machineID);
                return machine != null ? machine.InGym == 1 : false;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// True when at least one of the machine's exercises has InGym == 1. An unknown machine
        /// throws on .exercises and ends as false.
        /// </summary>
        public bool ContainsExercisesInGym(int machineID)
        {
            try
            {
                var machine = Context.Machines.Find(machineID);
                var numExers = machine.exercises.Where(e => e.InGym == 1).Count();
                return numExers > 0;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Counts the machine's exercises whose primary and secondary quantities match q1 and q2
        /// exactly. Returns true only from two matches up: one matching exercise gives false.
        /// </summary>
        public bool MultipleExersWithQuantities(int machineID, QuantityID q1, QuantityID q2)
        {
            try
            {
                var machine = Context.Machines.Find(machineID);
                var count = machine.exercises.Where(e => e.QuantityPrimaryEnum == q1 && e.QuantitySecondaryEnum == q2).Count();
                return count > 1;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the Quantity rows used as secondary quantity by the machine's exercises, each at
        /// most once.
        /// </summary>
        public List<Quantity> GetSecondaryQuantitiesForMachine(int machineID)
        {
            // The list is created before the try, but both catch branches still return null rather
            // than this list.
            List< Quantity> listSec = new List<Quantity>();
            try
            {
                List<string> quanIDs = new List<string>();
                // Filters the exercises table by MachineID instead of going through the machine
                // entity, so an unknown machine gives an empty list rather than an exception.
                // Distinct collapses repeats: secondary IDs "A", "B", "A" produce two lookups.
                quanIDs = Context.exercises.Where(e => e.MachineID == machineID).Select(e => e.QuantitySecondary).Distinct().ToList();
                if (quanIDs != null && quanIDs.Count > 0)
                {
                    foreach (string id in quanIDs)
                    {
                        // IDs with no matching Quantity row are skipped silently, so the result
                        // can be shorter than the distinct ID list.
                        var quantity = Context.Quantities.Find(id);
                        if (quantity != null)
                        {
                            listSec.Add(quantity);
                        }
                    }
                }
                return listSec;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }           
        }

        /// <summary>
        /// IDs of all machines flagged InGym == 1, of every category, built as a single database
        /// query.
        /// </summary>
        public List<int> GetMachineIDsInGym()
        {
            try
            {
                var listMachineIDsInGym = Context.Machines.Where(m => m.InGym == 1).Select(m => m.MachineID).ToList();
                return listMachineIDsInGym;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Overload that also restricts to one category. The TypeDevice is turned into its
        /// CategoryID before the query, because the query compares stored integers.
        /// </summary>
        public List<int> GetMachineIDsInGym(TypeDevice typeDevice)
        {
            try
            {
                int categoryID = MachineCategory.Convert(typeDevice);
                var listMachineIDs = Context.Machines.Where(m => m.InGym == 1 && m.CategoryID == categoryID).Select(m => m.MachineID).ToList();
                return listMachineIDs;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Same filter as the ID overload but returns whole Machine entities.
        /// </summary>
        public List<Machine> GetMachinesInGym(TypeDevice typeDevice)
        {
            try
            {
                int categoryID = MachineCategory.Convert(typeDevice);
                var listMachines = Context.Machines.Where(m => m.InGym == 1 && m.CategoryID == categoryID).ToList();
                return listMachines;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Lists strength-category machines in the gym that have at least one in-gym exercise whose
        /// secondary quantity is repetitions (the load is the primary one, as the machine import
        /// stores it). Each entry carries those exercise IDs along with the name, short name and
        /// icon.
        /// </summary>
        public List<MachineDetail> GetStrengthProtocolMachinesInGym()
        {
            try
            {
                // The enum is turned into its stored string ID first, so the query compares
                // strings in the database.
                var quanID = QuantityIDConversion.Convert(QuantityID.REPS);
                var categoryID = MachineCategory.Convert(TypeDevice.STRENGTH);
                var machines = Context.Machines.Where(m => m.InGym == 1 && m.CategoryID == categoryID).
                               Select(m => new MachineDetail
                               {
                                   MachineID = m.MachineID,
                                   Name = m.Name,
                                   ShortName = m.ShortName,
                                   Icon = m.Icon,
                                   ExerIDs = m.exercises.Where(e => e.InGym == 1 && e.QuantitySecondary == quanID).Select(e => e.ExerciseID)
                               }).ToList();

                // Machines whose filtered ExerIDs is empty are dropped here, after the query has
                // run. For example, a strength machine whose only in-gym exercise measures
                // duration is left out.
                var final = new List<MachineDetail>();
                foreach (var md in machines)
                {
                    if (md.ExerIDs.Count() > 0)
                    {
                        final.Add(md);
                    }
                }
                return final;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Cardio counterpart of GetStrengthProtocolMachinesInGym: it keeps cardio machines in the
        /// gym that have an in-gym exercise whose secondary quantity is duration.
        /// </summary>
        public List<MachineDetail> GetCardioHRProtocolMachinesInGym()
        {
            try
            {
                var quanID = QuantityIDConversion.Convert(QuantityID.TIME_S);
                var categoryID = MachineCategory.Convert(TypeDevice.CARDIO);
                var machines = Context.Machines.Where(m => m.InGym == 1 && m.CategoryID == categoryID).
                               Select(m => new MachineDetail
                               {
                                   MachineID = m.MachineID,
                                   Name = m.Name,
                                   ShortName = m.ShortName,
                                   Icon = m.Icon,
                                   ExerIDs = m.exercises.Where(e => e.InGym == 1 && e.QuantitySecondary == quanID).Select(e => e.ExerciseID)
                               }).ToList();

                // The same post-filter as the strength method: only machines with at least one
                // qualifying exercise ID are returned.
                var final = new List<MachineDetail>();
                foreach (var md in machines)
                {
                    if (md.ExerIDs.Count() > 0)
                    {
                        final.Add(md);
                    }
                }
                return final;

            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns all machines of the category, whether in the gym or not, unlike the in-gym
        /// queries above.
        /// </summary>
        public List<Machine> Entire_GetMachinesOfType(TypeDevice machineType)
        {
            try
            {
                int categoryID = MachineCategory.Convert(machineType);
                var queryMachines = Context.Machines.Where(m => m.CategoryID == categoryID);
                return queryMachines.ToList();
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Every in-gym machine regardless of category; an empty list when none is flagged.
        /// </summary>
        public List<Machine> GetAllMachinesInGym()
        {
            try
            {
                return Context.Machines.Where(m => m.InGym == 1).ToList();
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Picks the icon of the machine's exercise with the lowest ExerciseID. For example,
        /// exercises 12, 7 and 30 give the icon of exercise 7. A machine with no exercises gives an
        /// empty string, and an unknown machine throws and also gives an empty string.
        /// </summary>
        public string PreselectExerciseIcon(int machineID)
        {
            try
            {
                var exercises = Context.Machines.Find(machineID).exercises;
                var orderedExercises = exercises.OrderBy(e => e.ExerciseID).ToList();
                if (orderedExercises != null && orderedExercises.Count > 0)
                {
                    return orderedExercises.FirstOrDefault().Icon;
                }
                else
                {
                    return "";
                }
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
        }

        /// <summary>
        /// Same lowest-ID choice as PreselectExerciseIcon, but returns that exercise's
        /// DefaultTestResult. It returns 0 when there are no exercises or on any failure.
        /// </summary>
        public int PreselectDef1RM(int machineID)
        {
            try
            {
                var exercises = Context.Machines.Find(machineID).exercises;
                var orderedExercises = exercises.OrderBy(e => e.ExerciseID).ToList();
                if (orderedExercises != null && orderedExercises.Count > 0)
                {
                    return orderedExercises.FirstOrDefault().DefaultTestResult;
                }
                else
                {
                    return 0;
                }
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return 0;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Looks up the display precision of the machine's distance quantity, accepting either the
        /// DISTANCE or the DIST_M row, and returns 0 when neither row exists.
        /// </summary>
        public int GetDistPrecision(int machineID)
        {
            try
            {
                // Machine 26 gets precision 2 directly, without reading MachineQuantities.
                if (machineID == 26)
                {
                    return 2; 
                }

                var quanID1 = QuantityIDConversion.Convert(QuantityID.DIST_KM);
                var quanID2 = QuantityIDConversion.Convert(QuantityID.DIST_M);
                // MachineQuantities is keyed by machine and quantity string; this query takes the
                // first row matching either of the two distance IDs.
                var quanPrec = Context.MachineQuantities.Where(m => m.MachineID == machineID && 
                                                                   (m.QuantityID == quanID1 || m.QuantityID == quanID2)).FirstOrDefault();
                return quanPrec != null ? quanPrec.Prec : 0;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return 0;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// The precision for any quantity comes from a Find on the composite key (machineID,
        /// quantity string), in that order. A missing pair or a failure gives 0.
        /// </summary>
        public int GetQuantityPrecision(int machineID, QuantityID quanID)
        {
            try
            {
                var strQuanID = QuantityIDConversion.Convert(quanID);
                var quanPrec = Context.MachineQuantities.Find(machineID, strQuanID);
                return quanPrec != null ? quanPrec.Prec : 0;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return 0;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Chooses which distance quantity the machine reports: DIST_M if the machine has
        /// a MachineQuantities row for it, otherwise DISTANCE. DISTANCE is also the result on any
        /// failure.
        /// </summary>
        public QuantityID GetDistanceQuanID(int machineID)
        {
            try
            {
                var strQuanID = QuantityIDConversion.Convert(QuantityID.DIST_M);
                var quanPrec = Context.MachineQuantities.Find(machineID, strQuanID);
                // Only the existence of the row matters here; its Prec value is not read.
                return quanPrec != null ? QuantityID.DIST_M : QuantityID.DIST_KM;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return QuantityID.DIST_KM;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return QuantityID.DIST_KM;
            }
        }

        #endregion LancerAPP
    }
}
