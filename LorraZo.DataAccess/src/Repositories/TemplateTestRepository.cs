/*
 * Serves template tests together with the ids of the exercises and extra tests linked to each
 * through the templatetest_exercises and templatetest_extratests collections. The two overrides,
 * GetByPrimaryKey(int) and Find, eager-load both collections with Include, so callers get a
 * template and its links in one query; the inherited object-key overload still uses plain Find.
 * The id-list methods and GetTests follow the ErrorCodeApp-plus-out-parameter pattern of the other
 * repositories.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using System.Data.Entity.Core;

namespace LorraZo.DataAccess.Repositories
{
    public class TemplateTestRepository : GenericRepository<TemplateTest>, ITemplateTestRepository
    {
        #region constructor
        public TemplateTestRepository(BelroNorEntities context)
            : base(context)
        {
        }
        #endregion

        #region public method
        public ErrorCodeApp GetExerciseIDList(int testID, out List<int> exerIDs)
        {
            // An id of zero or below counts as no template: it gives Success with a null list, not
            // an empty one, without touching the database.
            if (testID <= 0) { exerIDs = null; return ErrorCodeApp.NONE; }
            try
            {
                // Reads the links through the template's navigation collection instead of querying
                // TemplateTestExercises by test id.
                var exercises = this.Context.TemplateTests.Find(testID).templatetest_exercises;
                // Example: a template linked to exercises 3 and 7 gives a list holding 3 and 7; a
                // template with no links gives an empty list.
                exerIDs = exercises.Select(t => t.ExerciseID).ToList();
                return ErrorCodeApp.NONE;
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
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
            // Same rule as GetExerciseIDList: an id of zero or below returns Success with a null
            // list.
            if (testID <= 0) { extraIDs = null; return ErrorCodeApp.NONE; }
            try
            {
                var extraTests = this.Context.TemplateTests.Find(testID).templatetest_extratests;
                extraIDs = extraTests.Select(t => t.ExtraTestID).ToList();
                return ErrorCodeApp.NONE;
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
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

        public override TemplateTest GetByPrimaryKey(int id)
        {
            try
            {
                // Where, both Include calls and FirstOrDefault run as a single query; a missing id
                // gives null, as in the base version.
                return this.Context.TemplateTests.Where(t => t.TemplateTestID == id)
                    .Include(t => t.templatetest_exercises)
                    .Include(t => t.templatetest_extratests)
                    .FirstOrDefault();
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }
        
        public ErrorCodeApp GetTests(out List<IPhysicalTest> tests)
        {
            try
            {
                // ToList<IPhysicalTest> casts each TemplateTest to IPhysicalTest, and loads them
                // without the Include calls used by the overrides.
                tests = this.Context.TemplateTests.ToList<IPhysicalTest>();
                return ErrorCodeApp.NONE;
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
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

        public override IList<TemplateTest> Find(System.Linq.Expressions.Expression<Func<TemplateTest, bool>> predicate)
        {
            try
            {
                // Applies the caller's predicate first, then eager-loads both link collections for
                // every matching template; no match gives an empty list, a failure gives null.
                return this.Context.TemplateTests.Where(predicate)
                    .Include(t => t.templatetest_exercises)
                    .Include(t => t.templatetest_extratests).ToList();
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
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
