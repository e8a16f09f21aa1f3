/*
 * Reads physiotherapists through the inherited Entity Framework context and can write the tracking
 * state of loaded Physio entities to the log. The query methods log any exception and report
 * failure as false, or as Error7 with a null out value.
 */
using System;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Entity.Core;

namespace LorraZo.DataAccess.Repositories
{
    public class PhysioRepository : GenericRepository<Physio>, IPhysioRepository
	{
        #region Ctor
        public PhysioRepository(BelroNorEntities context)
            : base(context)
        {
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Writes one raw log line per Physio the context is tracking, with its ID, name and state
        /// such as Added, Modified or Unchanged; it does not query the database.
        /// </summary>
        public void TrackedObjectsState()
        {
            var changedEntriesCopy = Context.ChangeTracker.Entries<Physio>();
            // The entries are copied into a list first, so the loop works over a fixed snapshot of
            // the change tracker.
            var ls = changedEntriesCopy.ToList();
            foreach (var ws in ls)
            {
                ErrorLogFile.LogRaw("PhysioID=" + ws.Entity.PhysioID + ", Name=" + ws.Entity.Name + ", State=" + ws.State);
            }
        }

        /// <summary>
        /// Matches the name exactly; false means either no such physio or a failed query, since
        /// both paths return the same value.
        /// </summary>
        public bool PhysioExistsInDB(string name)
        {
            try
            {
                var result = Context.Physios.Where(p => p.Name == name).FirstOrDefault();

                if (result != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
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
        
        public ErrorCodeApp GetPhysios(out List<Physio> physios)
        {
            try
            {
                physios = Context.Physios.ToList();
                
                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                physios = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                physios = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        public ErrorCodeApp GetPhysio_ID_Name(out Dictionary<int, string> physios)
        {
            try
            {
                // Maps ID to name only. Duplicate names do no harm because names are values, but a
                // repeated ID would make ToDictionary throw and return Error7.
                physios = Context.Physios.ToDictionary(p => p.PhysioID, p => p.Name);

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                physios = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                physios = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }
        #endregion
    }
}
