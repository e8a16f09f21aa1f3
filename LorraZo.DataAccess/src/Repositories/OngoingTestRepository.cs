/*
 * Reads ongoing tests through the context inherited from the generic base: whether a test exists,
 * the IDs of its exercises and extra tests, and the ID of its indication. Each lookup returns an
 * ErrorCodeApp code and passes its data through an out parameter. A non-positive ID returns MSG_OK
 * at once with an empty value. Any thrown exception is logged and mapped to MSG_GENERAL_DB_ERROR.
 * The two overrides replace the base lookups so that every test they load comes with both link
 * collections already filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using LorraZo.Model;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using System.Data.Entity.Core;
using static LorraZo.Controller.Logger;

namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    ///
    /// Implements data access repository for OngoingTest
    ///
    /// </summary>
    public class OngoingTestRepository : GenericRepository<OngoingTest>, IOngoingTestRepository
    {
        /// <summary>
        /// The context is handed to the base, and every method below reads it back through Context,
        /// so the entities they return stay tracked by that same context.
        /// </summary>
        public OngoingTestRepository(BelroNorEntities context) : base(context)
        {
            // Empty block
        }

        #region Public methods

        /// <summary>
        /// A bad ID and a missing row both give exists false with MSG_OK, so the two cases look the
        /// same to the caller. Only a thrown exception yields MSG_GENERAL_DB_ERROR.
        /// </summary>
        public ErrorCodeApp OngoingTestExists(int ongoingTestID, out bool exists)
        {
            if (ongoingTestID <= 0)
            {
                exists = false;
                return ErrorCodeApp.NONE;
            }

            try
            {
                // Find first looks among the entities the context already tracks and only then
                // queries the database. A test that was added but not yet saved therefore counts
                // as existing.
                OngoingTest ongoingTest = Context.OngoingTests.Find(ongoingTestID);

                exists = ongoingTest == null ? false : true;

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                exists = false;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                exists = false;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// For a non-positive testID the list is null, not empty. A found test with no exercises
        /// gives an empty list, so callers must handle both.
        /// </summary>
        public ErrorCodeApp GetExerciseIDList(int testID, out List<int> exerIDs)
        {
            if (testID <= 0)
            {
                exerIDs = null;
                return ErrorCodeApp.NONE;
            }

            try
            {
                OngoingTest ongoingTest = Context.OngoingTests.Find(testID);
                if (ongoingTest == null)
                {
                    exerIDs = null;
                    return ErrorCodeApp.NONE;
                }
                ICollection<OngoingTestExercise> ongoingTestExercise = ongoingTest.ongoingtest_exercises;
                // Each link row is projected to its ExerciseID. A test linked to exercises 4 and 9
                // yields [4, 9], in the collection's order.
                exerIDs = ongoingTestExercise.Select(t => t.ExerciseID).ToList();

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                exerIDs = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                exerIDs = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Has the same shape and return codes as GetExerciseIDList, but reads the extra-test link
        /// rows instead.
        /// </summary>
        public ErrorCodeApp GetExtraTestIDList(int testID, out List<int> extraIDs)
        {
            if (testID <= 0)
            {
                extraIDs = null;
                return ErrorCodeApp.NONE;
            }

            try
            {
                OngoingTest ongoingTest = Context.OngoingTests.Find(testID);
                if (ongoingTest == null)
                {
                    extraIDs = null;
                    return ErrorCodeApp.NONE;
                }
                ICollection<OngoingTestExtratest> extraTests = ongoingTest.ongoingtest_extratests;
                extraIDs = extraTests.Select(t => t.ExtraTestID).ToList();

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                extraIDs = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                extraIDs = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// A non-positive testID is logged as a failed precondition but still returns MSG_OK with
        /// indID 0. Zero also comes back when no test matches, so 0 means no indication in either
        /// case.
        /// </summary>
        public ErrorCodeApp GetIndicationIDByTestID(int testID, out int indID)
        {
            if (testID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " + this + ": GetIndicationIDByTestID(): testID=" + testID);
                indID = 0;
                return ErrorCodeApp.NONE;
            }

            try
            {
                OngoingTest ongoingTest = Context.OngoingTests.Find(testID);

                indID = ongoingTest != null ? ongoingTest.IndicationID : 0;

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                indID = 0;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                indID = 0;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        #endregion // Public methods

        #region Overriden methods

        /// <summary>
        /// Loads the test with a query rather than Find so that Include can eager-load both link
        /// collections in the same round trip. It returns null both when nothing matches and after
        /// a logged exception.
        /// </summary>
        public override OngoingTest GetByPrimaryKey(int id)
        {
            try
            {
                OngoingTest result = Context.OngoingTests.Where(t => t.OngoingTestID == id)
                                            .Include(t => t.ongoingtest_exercises)
                                            .Include(t => t.ongoingtest_extratests)
                                            .FirstOrDefault();

                return result;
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
        /// The caller's predicate runs in the database, and both link collections are then
        /// eager-loaded for every match. An exception yields null rather than an empty list, so
        /// null signals a failure.
        /// </summary>
        public override IList<OngoingTest> Find(System.Linq.Expressions.Expression<Func<OngoingTest, bool>> predicate)
        {
            try
            {
                IList<OngoingTest> result = Context.OngoingTests.Where(predicate)
                                                   .Include(t => t.ongoingtest_exercises)
                                                   .Include(t => t.ongoingtest_extratests)
                                                   .ToList();

                return result;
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

        #endregion // Overriden methods
    }
}
