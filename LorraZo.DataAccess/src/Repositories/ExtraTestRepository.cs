/*
 * Reads extra test definitions, formats them for display as the name followed by the unit in
 * brackets, and checks whether a test is still referenced. The references checked are results,
 * ongoing tests, concepts, favourites and templates. Lookups by ID come in two styles:
 * GetExtraTestByID returns null for an unknown ID, while the name and unit getters that use Find
 * throw inside their try and return an empty string. Every failure is logged and replaced by null,
 * an empty string, or true for the in-use check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Repositories
{
    public class ExtraTestRepository : GenericRepository<ExtraTest>, IExtraTestRepository
    {
        public ExtraTestRepository(BelroNorEntities context)
            : base(context)
        {
        }

        public List<ExtraTest> GetAllExtraTests()
        {
            try
            {
                return Context.ExtraTests.ToList();
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return null;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return null;
            }
        }

        public List<ExtraTest> GetAllExtraTestsInGym()
        {
            try
            {
                // Only an InGym value of exactly 1 counts, so 0 or any other value leaves the test
                // out.
                return Context.ExtraTests.Where(m => m.InGym == 1).ToList();
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return null;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return null;
            }
        }

        public ExtraTest GetExtraTestByID(int extraTestID)
        {
            try
            {
                // FirstOrDefault gives null for an unknown ID, so callers get null both for a
                // missing test and for a failed query.
                return Context.ExtraTests.Where(m => m.ExtraTestID == extraTestID).FirstOrDefault();
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return null;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return null;
            }

        }

        public string GetNameByID(int extraTestID)
        {
            try
            {
                // Find returns null for an unknown ID, and reading Name then throws. The general
                // catch logs this and returns an empty string. GetUnitByID behaves the same way.
                return Context.ExtraTests.Find(extraTestID).Name;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return "";
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return "";
            }
        }

        public string GetUnitByID(int extraTestID)
        {
            try
            {
                return Context.ExtraTests.Find(extraTestID).Unit;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return "";
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return "";
            }
        }

        public string GetExtraTestDisplayName(int extraTestID)
        {
            try
            {
                // The second Find is answered from the entity the first one already tracks. For
                // example, Name "Sit-ups" and Unit "reps" give "Sit-ups (reps)". A null Unit gives
                // "Sit-ups ()" because concatenation treats null as empty.
                string name = Context.ExtraTests.Find(extraTestID).Name;
                return name + " (" + Context.ExtraTests.Find(extraTestID).Unit + ")";
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return "";
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return "";
            }
        }

        public Dictionary<int, string> GetMapping_ExtraID_TestName()
        {
            try
            {
                Dictionary<int, string> mapping = new Dictionary<int, string>();
                // Loads all tests in one query and builds, for each, the same "name (unit)" text
                // as GetExtraTestDisplayName.
                List<ExtraTest> extratests = Context.ExtraTests.ToList();
                foreach (ExtraTest extratest in extratests)
                {
                    string name = extratest.Name + " (" + extratest.Unit + ")";
                    // The indexer is used instead of Add, so a repeated ID would replace the
                    // earlier entry rather than throw.
                    mapping[extratest.ExtraTestID] = name;
                }
                return mapping;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return null;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return null;
            }
        }

        public bool ExtraTestIDInUse(int extraTestID)
        {
            try
            {
                // ID 0 is reported as unused without any table being queried.
                if (extraTestID == 0)
                    return false;

                // Each table is queried in turn and the method returns at the first match, so a
                // later table is read only when the earlier ones hold no reference.
                if (Context.ExtratestResults.FirstOrDefault(e => e.ExtraTestID == extraTestID) != null)
                    return true;

                if (Context.OngoingTestExtratests.FirstOrDefault(e => e.ExtraTestID == extraTestID) != null)
                    return true;

                if (Context.ConceptTestExtras.FirstOrDefault(e => e.ExtraTestID == extraTestID) != null)
                    return true;

                if (Context.FavTestExtraTests.FirstOrDefault(e => e.ExtraTestID == extraTestID) != null)
                    return true;

                if (Context.TemplateTestExtratests.FirstOrDefault(e => e.ExtraTestID == extraTestID) != null)
                    return true;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              // A failed query is reported as in use, so the test is not treated as free to remove.
              return true;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return true;
            }

            return false;
        }

    }
}
