/*
 * Answers questions about exercises for the rest of the app by reading an Entity Framework
 * context. It builds whole-table maps from exercise ID to machine ID, primary machine quantity and
 * series type, and looks up single exercises by primary key for names, gym availability, secondary
 * quantity, mapped machine ID and display precision. Precision lookups go from the exercise to its
 * MachineID, then to the MachineQuantities row for that machine and a quantity code.
 * GetNextAvailableExerciseID and ExerciseIDInUse support creating and deleting exercises by
 * probing IDs and scanning every table that stores an ExerciseID. Every public method catches all
 * exceptions, logs them through ErrorLogFile and returns a fallback value, so a database error
 * never reaches the caller.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Interfaces;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.DataAccess.Model;
using System.Data.Entity.Core;

#endregion NameSpaces

namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    /// Each method runs its own queries through Context and keeps no state of its own between
    /// calls.
    /// </summary>
    public class ExerciseRepository : GenericRepository<Exercise>, IExerciseRepository
    {
        public ExerciseRepository(BelroNorEntities context)
            : base(context)
        {
        }

        /// <summary>
        /// Loads the whole exercises table in one query and keys it by ExerciseID, so the result is
        /// null rather than empty only when the query fails.
        /// </summary>
        public Dictionary<int, int> GetMapping_ExerciseID_MachineID()
        {
            // The EntityException clause and the general clause below do the same thing, so a
            // failed query ends in the same fallback value as a missing row; every method in this
            // class ends this way.
            try
            {
                return (Context.exercises.ToDictionary(e => e.ExerciseID, e => e.MachineID));
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return null; }
            catch (Exception err) { ErrorLogFile.LogException(err); return null; }
        }

        /// <summary>
        /// Maps each exercise ID to the MachineQuantity row whose QuantityID equals the exercise's
        /// QuantityPrimary code on its own machine.
        /// </summary>
        public Dictionary<int, MachineQuantity> GetMapping_Exercise_PrimaryQuantity()
        {
            try
            {
                Dictionary<int, MachineQuantity> ExerID_PrimQuantDict = null;
                // The table is materialised first, so the Select below runs as LINQ to Objects
                // over navigation properties rather than being translated into one SQL query.
                List<Exercise> exerList = Context.exercises.ToList();
                // FirstOrDefault gives null when the machine lists no quantity with the primary
                // code, and that null is stored as the dictionary value for the exercise.
                ExerID_PrimQuantDict = exerList.Select
                    (e => new { ID = e.ExerciseID, Quant = e.machine.machine_quantities.Where(q => q.MachineID == e.MachineID && q.QuantityID == e.QuantityPrimary).FirstOrDefault() })
                    .ToDictionary(a => a.ID, a => a.Quant);

                return ExerID_PrimQuantDict;
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return null; }
            catch (Exception err) { ErrorLogFile.LogException(err); return null; }
        }

        /// <summary>
        /// Maps each exercise ID to the series type of its machine, turning the machine's stored
        /// Series value into a SeriesType through SeriesTypeConversion.
        /// </summary>
        public Dictionary<int, SeriesType> GetMapping_Exercise_SeriesType()
        {
            try
            {
                Dictionary<int, SeriesType> ExerID_SeriesTypeDict = null;
                // As in the primary-quantity map, the conversion runs in memory after the full
                // table is loaded, and any exception from Convert discards the whole map and
                // returns null.
                List<Exercise> exerList = Context.exercises.ToList();
                ExerID_SeriesTypeDict = exerList.Select
                    (e => new { ID = e.ExerciseID, Series = e.machine.Series })
                    .ToDictionary(a => a.ID, a => SeriesTypeConversion.Convert(a.Series));

                return ExerID_SeriesTypeDict;
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return null; }
            catch (Exception err) { ErrorLogFile.LogException(err); return null; }
        }

        /// <summary>
        /// Builds a label from the machine name, adding the exercise name in parentheses only when
        /// that name is non-empty and differs from the machine name; an unknown ID gives an empty
        /// string.
        /// </summary>
        public string GetExerciseDisplayName(int exerciseID)
        {
            try
            {
                Exercise exer = Context.exercises.Find(exerciseID);
                if (exer != null)
                {
                    string machName = exer.machine.Name;
                    string exerName = exer.Name;
                    // Example: machine Leg Press with exercise Single Leg gives "Leg Press (Single
                    // Leg)", while an empty exercise name or one equal to "Leg Press" gives just
                    // "Leg Press".
                    string disp = exerName != string.Empty && exerName != machName ? machName + " (" + exerName + ")" : machName;
                    return disp;
                }
                return "";
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return ""; }
            catch (Exception err) { ErrorLogFile.LogException(err); return ""; }
        }

        /// <summary>
        /// Returns the exercise's ShortName, or an empty string when the ID is unknown or the
        /// lookup fails.
        /// </summary>
        public string GetExerciseShortName(int exerciseID)
        {
            try
            {
                Exercise exer = Context.exercises.Find(exerciseID);
                return exer != null ? exer.ShortName : "";
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return ""; }
            catch (Exception err) { ErrorLogFile.LogException(err); return ""; }
        }

        /// <summary>
        /// Uses the same lookup as GetExerciseShortName but returns the full Name; callers can't
        /// tell an unknown ID from an error, because both give an empty string.
        /// </summary>
        public string GetExerciseName(int exerciseID)
        {
            try
            {
                Exercise exer = Context.exercises.Find(exerciseID);
                return exer != null ? exer.Name : "";
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return ""; }
            catch (Exception err) { ErrorLogFile.LogException(err); return ""; }
        }

        /// <summary>
        /// An exercise counts as in the gym only when its own InGym flag and its machine's InGym
        /// flag both equal 1; any other flag value, an unknown ID or a failed query gives false.
        /// </summary>
        public bool IsExerciseInGym(int exerciseID)
        {
            try
            {
                Exercise exer = Context.exercises.Find(exerciseID);
                return exer != null ? exer.InGym == 1 && exer.machine.InGym == 1 : false;
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return false; }
            catch (Exception err) { ErrorLogFile.LogException(err); return false; }
        }

        /// <summary>
        /// Packs ShortName into Name and the exercise Name into Description, using the same
        /// two-flag InGym test as IsExerciseInGym; returns null for an unknown ID or on error.
        /// </summary>
        public ExerciseDetail GetExerciseDetail(int exerciseID)
        {
            try
            {
                Exercise exer = Context.exercises.Find(exerciseID);

                if (exer != null)
                {
                    ExerciseDetail exerDetail = new ExerciseDetail
                    {
                        Name = exer.ShortName,
                        Description = exer.Name,
                        InGym = exer.InGym == 1 && exer.machine.InGym == 1,
                    };

                    if (exerDetail.Description == string.Empty)
                    {
                        exerDetail.Description = exer.machine.Name; //Use machine name if no exercise name
                    }

                    return exerDetail;
                }
                return null;
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return null; }
            catch (Exception err) { ErrorLogFile.LogException(err); return null; }
        }

        /// <summary>
        /// Returns the exercise's QuantitySecondaryEnum, and the catch clauses give NONE when
        /// the lookup throws.
        /// </summary>
        public QuantityID GetSecondaryQuantityForExercise(int exerciseID)
        {
            try
            {
                Exercise exer = Context.exercises.Find(exerciseID);
                return exer.QuantitySecondaryEnum;
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return QuantityID.NONE; }
            catch (Exception err) { ErrorLogFile.LogException(err); return QuantityID.NONE; }
        }

        /// <summary>
        /// Looks up the ExerID_CCMachineID row keyed by the exercise ID and returns its
        /// CCMachineID. With no row, or on error, the caller's default comes back unchanged: ID
        /// 16005 with no mapping and default 3 returns 3.
        /// </summary>
        public int GetCCMachineID(int exerciseID, int defaultCCMachineID)
        {
            try
            {
                ExerID_CCMachineID exerIDCCMachID = Context.ExerID_CCMachineID.Find(exerciseID);
                return exerIDCCMachID != null ? exerIDCCMachID.CCMachineID : defaultCCMachineID;

            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return defaultCCMachineID; }
            catch (Exception err) { ErrorLogFile.LogException(err); return defaultCCMachineID; }
        }

        #region Machine Precision Get Methods

        /// <summary>
        /// Reads the ONE_RM precision from the MachineQuantities row of the exercise's machine;
        /// 0 comes back for an unknown exercise, a machine without that quantity, or an error.
        /// </summary>
        public int GetOneRMPrecisionForExer(int exerciseID)
        {
            try
            {
                //Get relative 1RM quantity precision
                Exercise exer = Context.exercises.Find(exerciseID);
                if (exer == null)
                {
                    return 0;
                }
                int machineID = exer.MachineID;
                // QuantityIDConversion turns the enum into the string code used as the second key
                // value in the Find below.
                string quanID = QuantityIDConversion.Convert(QuantityID.ONE_RM);

                // Find takes composite key values positionally, in the order the entity's key
                // declares them.
                MachineQuantity machQuan = Context.MachineQuantities.Find(machineID, quanID);

                return (machQuan != null ? machQuan.Prec : 0);
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return 0; }
            catch (Exception err) { ErrorLogFile.LogException(err); return 0; }
        }

        /// <summary>
        /// Works like the 1RM lookup, but the quantity code is the exercise's own QuantityPrimary
        /// string, used directly without conversion.
        /// </summary>
        public int GetPrimQuanPrecisionForExer(int exerciseID)
        {
            try
            {
                Exercise exer = Context.exercises.Find(exerciseID);
                if (exer == null)
                {
                    return 0;
                }
                int machineID = exer.MachineID;
                string quanID = exer.QuantityPrimary;

                MachineQuantity machQuan = Context.MachineQuantities.Find(machineID, quanID);

                return (machQuan != null ? machQuan.Prec : 0);
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return 0; }
            catch (Exception err) { ErrorLogFile.LogException(err); return 0; }
        }

        /// <summary>
        /// Mirrors GetPrimQuanPrecisionForExer using QuantitySecondary; if no MachineQuantities row
        /// matches, the result is 0.
        /// </summary>
        public int GetSecondQuanPrecisionForExer(int exerciseID)
        {
            try
            {
                Exercise exer = Context.exercises.Find(exerciseID);
                if (exer == null)
                {
                    return 0;
                }
                int machineID = exer.MachineID;
                string quanID = exer.QuantitySecondary;

                MachineQuantity machQuan = Context.MachineQuantities.Find(machineID, quanID);

                return (machQuan != null ? machQuan.Prec : 0);
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return 0; }
            catch (Exception err) { ErrorLogFile.LogException(err); return 0; }
        }

        /// <summary>
        /// Picks the precision for distance-like values. It returns 2 when GlobalData reports
        /// NONE for the ID; otherwise it returns the precision of the machine's Distance or
        /// Range quantity, or 0 when neither exists.
        /// </summary>
        public int GetDistPrecisionForExer(int exerciseID)
        {
            try
            {
                var series = GlobalData.ExerIDTestID_Series(exerciseID);
                // This test comes before the exercise lookup, so an ID absent from exercises still
                // gets 2 when its series is NONE.
                if (series == SeriesType.NONE)
                {
                    return 2;
                }

                Exercise exer = Context.exercises.Find(exerciseID);
                if (exer == null) {
                    return 0;
                }
                int machineID = exer.MachineID;
                string quanID1 = QuantityIDConversion.Convert(QuantityID.DIST_KM);
                string quanID2 = QuantityIDConversion.Convert(QuantityID.DIST_M);
                // The expression matches either quantity code in one query; with no OrderBy,
                // FirstOrDefault takes whichever matching row the database returns first.
                Expression<Func<MachineQuantity, bool>> exp = m => (m.MachineID == machineID && (m.QuantityID == quanID1 || m.QuantityID == quanID2));

                MachineQuantity machQuan = Context.MachineQuantities.Where(exp).FirstOrDefault();

                return (machQuan != null ? machQuan.Prec : 0);
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return 0; }
            catch (Exception err) { ErrorLogFile.LogException(err); return 0; }
        }

        /// <summary>
        /// Chooses precision from the series type alone, with no database access in this method: 1
        /// for C, NONE and VO1, and 0 for every other type. The catch clauses still apply
        /// if GlobalData throws.
        /// </summary>
        public int GetWorkPrecisionForExer(int exerciseID)
        {
            try
            {
                var series = GlobalData.ExerIDTestID_Series(exerciseID);
                switch (series)
                {
                    case SeriesType.SERIES_CARDIO:
                        return 1;
                    case SeriesType.NONE:
                        return 1;
                    case SeriesType.SERIES_MOTION:
                        return 1;
                    default:
                        return 0;
                }
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return 0; }
            catch (Exception err) { ErrorLogFile.LogException(err); return 0; }
        }

        /// <summary>
        /// Decides which distance quantity an exercise reports. The answer is Range when its
        /// machine has a Range row in MachineQuantities; otherwise it is Distance, which is also
        /// returned for an unknown ID or an error.
        /// </summary>
        public QuantityID GetDistQuanIDForExer(int exerciseID)
        {
            try
            {
                Exercise exer = Context.exercises.Find(exerciseID);
                if (exer == null)
                {
                    return QuantityID.DIST_KM;
                }
                int machineID = exer.MachineID;
                string quanID = QuantityIDConversion.Convert(QuantityID.DIST_M);

                MachineQuantity machQuan = Context.MachineQuantities.Find(machineID, quanID);

                return machQuan != null ? QuantityID.DIST_M : QuantityID.DIST_KM;
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return QuantityID.DIST_KM; }
            catch (Exception err) { ErrorLogFile.LogException(err); return QuantityID.DIST_KM; }
        }
        #endregion
        #region Exercise List Construction

        /// <summary>
        /// Gets all exercises for machines of given type that are in gym
        /// </summary>
        public List<Exercise> GetAllExercisesForMachinesInGymOfType(TypeDevice machineType)
        {
            // Only the machine's InGym flag is filtered, and the exercise's own InGym flag is not
            // tested, so the list can hold exercises that IsExerciseInGym would reject.
            try
            {
                //Get all machineIDs for machines of the sever series type that are in the gym
                int categoryID = MachineCategory.Convert(machineType);
                // MachineCategory.Convert maps the device type to a CategoryID, and the machine
                // IDs are materialised into a list so the next query can send them to the database
                // as a Contains filter.
                var machineIDs = Context.Machines.Where(m => (m.InGym == 1) && (m.CategoryID == categoryID)).Select(m => m.MachineID).ToList();
                //Get all exercises for those machines
                var exerList = Context.exercises.Where(e => machineIDs.Contains(e.MachineID)).OrderBy(e => e.ExerciseID).ToList();
                // The list is sorted by ExerciseID; a category with no machines in the gym gives
                // an empty list, while null means a query failed.
                return exerList;
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return null; }
            catch (Exception err) { ErrorLogFile.LogException(err); return null; }
        }

        #endregion
        #region Create New Exercise

        /// <summary>
        /// Scans upward from 16000 and returns the first ID with no exercise row, issuing one Find
        /// per candidate. The IDs tried run from 16000 through 32766, and 0 means all were taken or
        /// a query failed.
        /// </summary>
        public int GetNextAvailableExerciseID()
        {
            try
            {
                int min = 16000;
                int max = 32767;
                //exerciseID 1..15999 Are default testing devices ExerciseIDs
                for (int i = min; i < max; ++i)
                {
                    // Find checks the context's tracked entities before querying, so an exercise
                    // added to the context but not yet saved also counts as taken.
                    if (Context.exercises.Find(i) == null)
                    {
                        // Gaps are reused: with 16000 and 16002 present, 16001 is returned.
                        return i;
                    }
                }
                return 0;
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return 0; }
            catch (Exception err) { ErrorLogFile.LogException(err); return 0; }
        }

        #endregion
        #region Trying To Delete Exercise

        /// <summary>
        /// Reports whether any table stores this exercise ID. It checks training, motion and
        /// concept items, favourites, quickstart items, test exercises, test results and template
        /// tests in that order, with one query each, and stops at the first hit.
        /// </summary>
        public bool ExerciseIDInUse(int exerciseID)
        {
            try
            {
                // ID 0 is treated as never in use and returns without any query; 0 is also what
                // GetNextAvailableExerciseID returns when it finds no free ID.
                if (exerciseID == 0)
                {
                    return false;
                }

                ///TrainingItems
                TrainingItem trainingItem = Context.TrainingItems.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (trainingItem != null)
                {
                    return true;
                }
                MotionTrainingItem motionTrainingItem = Context.MotionTrainingItems.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (motionTrainingItem != null)
                {
                    return true;
                }
                ConceptTrainItem conceptTrainItem = Context.ConceptTrainItems.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (conceptTrainItem != null)
                {
                    return true;
                }
                ConceptMotionTrainItem conceptMotionTrainItem = Context.ConceptMotionTrainItems.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (conceptMotionTrainItem != null)
                {
                    return true;
                }

                //Fav Training Items
                FavTrainingItem favTrainingItem = Context.FavTrainingItems.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (favTrainingItem != null)
                {
                    return true;
                }
                FavMotionTrainingItem favMotionTrainingItem = Context.FavMotionTrainingItems.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (favMotionTrainingItem != null)
                {
                    return true;
                }

                //Quickstart Training Items
                QuickstartTrainItem quickstartTrainingItem = Context.QuickstartTrainItems.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (quickstartTrainingItem != null)
                {
                    return true;
                }

                //Test Exercises
                ConceptTestExercise conceptTestExercise = Context.ConceptTestExercises.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (conceptTestExercise != null)
                {
                    return true;
                }
                OngoingTestExercise ongoingTestExercise = Context.OngoingTestExercises.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (ongoingTestExercise != null)
                {
                    return true;
                }

                //Test Results
                StrengthtestResult circuitTestResult = Context.StrengthtestResults.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (circuitTestResult != null)
                {
                    return true;
                }
                CardiotestResult cardioTestResult = Context.CardiotestResults.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (cardioTestResult != null)
                {
                    return true;
                }
                MilltestResult milltestResult = Context.MilltestResults.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (milltestResult != null)
                {
                    return true;
                }
                MotiontestResult motiontestResult = Context.MotiontestResults.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (motiontestResult != null)
                {
                    return true;
                }

                //Fav test exercises
                FavTestExercise favTestExercise = Context.FavTestExercises.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (favTestExercise != null)
                {
                    return true;
                }

                //Template Test Exercise
                TemplateTestExercise templateTestExercise = Context.TemplateTestExercises.Where(i => (i.ExerciseID == exerciseID)).FirstOrDefault();
                if (templateTestExercise != null)
                {
                    return true;
                }

                // Reaching here means no table referenced the ID; a failed query returns true
                // through the catch clauses, so the exercise is not treated as free to remove.
                return false;
            }
            //on DB error
            catch (System.Data.Entity.Core.EntityException err) { ErrorLogFile.LogException(err); return true; }
            catch (Exception err) { ErrorLogFile.LogException(err); return true; }
        }


        #endregion
    }
}
