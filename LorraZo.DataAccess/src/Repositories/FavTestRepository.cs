/*
 * Reads favourite tests and the exercise and extra-test links attached to each one. The ID-list
 * methods load one FavTest by key and turn its link collections into plain ID lists. GetTests
 * returns every favourite test typed as IPhysicalTest. The Find override replaces the base lookup
 * so matched tests come back with both link collections already loaded. As in the other
 * repositories, errors are logged and turned into Error7 with a null result.
 */
using System;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;

namespace LorraZo.DataAccess.Repositories
{
    public class FavTestRepository :  GenericRepository<FavTest>, IFavTestRepository
	{
		#region Ctor
        public FavTestRepository(BelroNorEntities context)
            : base(context)
        {
        }
		#endregion

        #region IFavTestRepository Members

        public ErrorCodeApp GetExerciseIDList(int testID, out List<int> exerIDs)
        {
            // A non-positive ID returns Success with a null list, so callers must allow null on
            // success as well as on error.
            if (testID <= 0)
            {
                exerIDs = null;
                return ErrorCodeApp.NONE;
            }

            try
            {
                // Find returns null when no FavTest has this ID; the dereference then throws and
                // the general catch returns Error7.
                var exers = Context.FavTests.Find(testID).favtest_exercises;
                exerIDs = exers.Select(t => t.ExerciseID).ToList();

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

        public ErrorCodeApp GetExtraTestIDList(int testID, out List<int> extraIDs)
        {
            // Same rule as for exercises: an ID of zero or below gives Success with a null list.
            if (testID <= 0)
            {
                extraIDs = null;
                return ErrorCodeApp.NONE;
            }

            try
            {
                var tests = Context.FavTests.Find(testID).favtest_extratests;
                extraIDs = tests.Select(t => t.ExtraTestID).ToList();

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

        public ErrorCodeApp GetTests(out List<IPhysicalTest> tests)
        {
            try
            {
                // Every favourite test is loaded into memory and typed as IPhysicalTest.
                tests = Context.FavTests.ToList<IPhysicalTest>();

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                tests = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                tests = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }
        #endregion

        #region Override Methods
        public override IList<FavTest> Find(Expression<Func<FavTest, bool>> predicate)
        {
            try
            {
                // Include makes both link collections part of this one query, so the returned
                // tests carry their exercises and extra tests filled in.
                return Context.FavTests
                    .Where(predicate)
                    .Include(t => t.favtest_exercises)
                    .Include(t => t.favtest_extratests)
                    .ToList();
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
        #endregion
    }
}
