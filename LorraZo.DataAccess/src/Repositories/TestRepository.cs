/*
 * Reads fitness tests from the Entity Framework context held by the base repository: cardio tests
 * come from CardioTests and strength tests from exercises. Each test is tied to a machine, and the
 * machine's category and in-gym flag decide which tests count. Every method queries, shapes the
 * result into a list, dictionary or string, and catches any exception. It then logs the exception
 * and returns a fallback (null, empty string, false or 0) instead of throwing.
 * GetMapping_ExerID_TestName reuses both display-name methods, so one dictionary keyed by
 * ExerciseID holds names for both kinds of test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Interfaces;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Model;
using Strings = LorraZo.StringResource.Strings;

namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    /// Typed on CardioTest, but strength tests are read directly from Context.exercises, so callers
    /// reach both kinds through this one repository.
    /// </summary>
    public class TestRepository : GenericRepository<CardioTest>, ITestRepository
    {
        #region Constructor

        public TestRepository(BelroNorEntities context)
            : base(context)
        {
        }
        #endregion


        #region Public: Repository Methods

        public List<CardioTest> GetAllCardioTestsForMachinesInGym()
        {
            List<CardioTest> lstCardioTests;
            try
            {
                // The in-gym machine IDs (InGym == 1) are materialised first so the next query can
                // test membership with Contains; with no machine in the gym, the result is an
                // empty list, not null.
                List<int> machineIDs = Context.Machines.Where(m => m.InGym == 1).Select(m => m.MachineID).ToList();
                // Ordering by ExerciseID gives callers the same order on every call.
                lstCardioTests = Context.CardioTests.Where(e => machineIDs.Contains(e.MachineID)).OrderBy(e => e.ExerciseID).ToList();
                return lstCardioTests;
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                // Null means failure here, unlike an empty list, which means no tests.
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        public CardioTest GetCardioTest(int exerciseID)
        {
            try
            {
                // Find looks up by primary key, checking already-tracked entities before the
                // database, and returns null for an unknown ID.
                return Context.CardioTests.Find(exerciseID);
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        public Dictionary<int, int> GetMapping_CardioTestID_MachineID()
        {
            try
            {
                // Covers every cardio test, including those on machines not in the gym.
                return Context.CardioTests.ToDictionary(e => e.ExerciseID, e => e.MachineID);
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        public Dictionary<int, MachineQuantity> GetMapping_CardioTest_PrimaryQuantity()
        {
            try
            {
                Dictionary<int, MachineQuantity> mapping = null;
                // ToList brings all cardio tests into memory, so the lookup below runs in LINQ to
                // Objects over the machine navigation properties.
                var ctests = Context.CardioTests.ToList();
                // Picks the machine's quantity row whose QuantityID equals the test's
                // QuantityPrimary. For example, test 7 on machine 3 with QuantityPrimary 2 maps to
                // the row (3, 2). If no row matches, FirstOrDefault stores null for that key
                // rather than leaving the key out.
                mapping = ctests.Select(e => new { ID = e.ExerciseID, Quant = e.machine.machine_quantities.Where(q => q.MachineID == e.MachineID && q.QuantityID == e.QuantityPrimary).FirstOrDefault() }).ToDictionary(a => a.ID, a => a.Quant);
                return mapping;
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        public Dictionary<int, SeriesType> GetMapping_CardioTest_SeriesType()
        {
            try
            {
                Dictionary<int, SeriesType> mapping = null;
                var ctests = Context.CardioTests.ToList();
                // SeriesTypeConversion.Convert is applied after materialisation because a custom
                // method cannot be translated into the database query.
                mapping = ctests.Select(e => new { ID = e.ExerciseID, Series = e.machine.Series })
                .ToDictionary(a => a.ID, a => SeriesTypeConversion.Convert(a.Series));
                return mapping;
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        public string GetCardioTestDisplayName(int exerciseID)
        {
            try
            {
                var cardioTest = Context.CardioTests.Find(exerciseID);
                // For example, a test named Ramp on a machine named Bike gives "Ramp (Bike)". An
                // unknown ID leaves cardioTest null, the dereference throws, and the catch returns
                // an empty string.
                string name = cardioTest.Name + " (" + cardioTest.machine.Name + ")";
                return name;
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
        }

        /// <summary>
        /// This method receives an exercise ID, checks if it is associated with a cardio test. Then, verifies if the found cardio test is in gym or not
        /// </summary>
        /// <param name="testID">ID of the exercise to be verified</param>
        /// <returns>Returns true if the cardio test is in gym and false if it isn't</returns>
        public bool IsCardiotestInGym(int testID)
        {
            try
            {
                CardioTest cardioTest = Context.CardioTests.Find(testID);
                // An unknown ID gives false, the same as a test that exists but is out of the gym;
                // the test's own InGym flag is checked, not its machine's.
                if (cardioTest != null)
                    return cardioTest.InGym == 1;
                return false;
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return false;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Get display name of the strength test, short name of the machine padded to the name of the machine
        /// and parenthesized to the name of the exercise
        /// <param name="exerciseID">ID of the current strength test</param>
        /// <returns>name of the strength test, short name of the machine + name of the machine + "(" + name of the exercise +")"</returns>
        /// </summary>
        public string GetStrengthTestDisplayName(int exerciseID)
        {
            try
            {
                // The second and third Find calls are served from the context's tracked entities,
                // so all three read the same exercise. An unknown ID makes Find return null, the
                // .machine access throws, and the catch returns an empty string.
                string mShortName = Context.exercises.Find(exerciseID).machine.ShortName;
                string mLongName = Context.exercises.Find(exerciseID).machine.Name;
                string exerLongName = Context.exercises.Find(exerciseID).Name;
                string name = mShortName + " " + mLongName;
                // The exercise name is added only when non-empty and different from the machine
                // name. For example, short "C1", machine "Chest Press" and exercise "Incline" give
                // "C1 Chest Press (Incline)", while exercise "Chest Press" gives just "C1 Chest
                // Press".
                if (exerLongName != String.Empty && exerLongName != mLongName)
                    name += " (" + exerLongName + ")";
                return name;
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
        }

        public int GetDefault1RM(int exerciseID)
        {
            try
            {
                Exercise strengthTest = Context.exercises.Find(exerciseID);
                // Zero is returned for an unknown ID, a non-strength machine and any failure, so
                // callers cannot tell these apart from a stored default of 0.
                if (strengthTest == null)
                    return 0;
                // Exercises on machines that MachineLibrary does not count as strength machines
                // never report their DefaultTestResult.
                if (!MachineLibrary.IsStrengthMachine(strengthTest.machine))
                    return 0;
                return strengthTest.DefaultTestResult;
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return 0;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return 0;
            }
        }

        public List<int> GetTestableExerIDsForMachineInGym(int machineID)
        {
            try
            {
                List<int> ids = new List<int>();
                Machine machine = Context.Machines.Find(machineID);
                // An unknown machineID leaves machine null, and the CategoryID access throws, so
                // the catch returns null rather than an empty list. Machines of any other category
                // get the empty list.
                if (MachineCategory.Convert(machine.CategoryID) == TypeDevice.STRENGTH)
                {
                    // Strength exercises qualify only when they are in the gym and their load (the
                    // primary quantity, as the machine import stores it) is a weight.
                    ids = machine.exercises.Where(e => e.InGym == 1 && e.QuantityPrimaryEnum == QuantityID.F_KG)
                    .Select(e => e.ExerciseID).ToList();
                }
                else if (MachineCategory.Convert(machine.CategoryID) == TypeDevice.CARDIO)
                {
                    // Cardio machines list their in-gym cardio tests instead of exercises.
                    ids = machine.cardiotests.Where(e => e.InGym == 1).Select(e => e.ExerciseID).ToList();
                }
                return ids;
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        public string GetTestShortName(int exerciseID)
        {
            try
            {
                // Cardio tests are tried first, so if an ID exists in both tables, the cardio
                // test's short name wins; both types give ShortName through ITestExercise.
                ITestExercise test = Context.CardioTests.Find(exerciseID);
                if (test == null)
                {
                    test = Context.exercises.Find(exerciseID);
                    if (test == null)
                        return "";
                }
                return test.ShortName;
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
        }

        public Dictionary<int, string> GetMapping_ExerID_TestName()
        {
            Dictionary<int, string> mapping = new Dictionary<int, string>();
            try
            {
                var strengthTests = Context.exercises.ToList();
                foreach (Exercise st in strengthTests)
                {
                    // Only exercises on strength machines are named here; exercises on machines of
                    // other categories get no entry.
                    switch (MachineCategory.Convert(st.machine.CategoryID))
                    {
                        case TypeDevice.STRENGTH :
                            // Each call finds the exercise again by ID and catches its own errors,
                            // so one failing exercise gets an empty string instead of aborting the
                            // whole mapping.
                            mapping[st.ExerciseID] = GetStrengthTestDisplayName(st.ExerciseID);
                            break;
                        default :
                            break;
                    }
                }
                var cardioTests = Context.CardioTests.ToList();
                foreach (CardioTest ct in cardioTests)
                {
                    // The indexer is used after the strength pass, so a cardio test sharing an
                    // ExerciseID with a strength exercise overwrites that name instead of throwing
                    // as Add would.
                    mapping[ct.ExerciseID] = GetCardioTestDisplayName(ct.ExerciseID);
                }
                return mapping;
            }
            catch (System.Data.Entity.Core.EntityException exE)
            {
                ErrorLogFile.LogException(exE);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }
        #endregion
    }
}
