/*
 * Reads cardio protocols and, for one protocol id, its default and limit records from the shared
 * context, returning an ErrorCodeApp and handing the data back through an out parameter. Each
 * method logs any exception and returns DatabaseError with a null out value; a lookup of an id
 * with no row gives Success with null, so callers must check the out value as well as the code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;
using static LorraZo.Controller.Logger;

namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    /// repository for the cardio protocols
    /// </summary>
    public class TrainingProtCardioRepository : GenericRepository<ProtCardio>, ITrainingProtCardioRepository
    {
        /// <summary>
        /// constructor to pass the dbcontext
        /// </summary>
        /// <param name="context"></param>
        public TrainingProtCardioRepository(BelroNorEntities context)
            : base(context)
        {
        }

        public ErrorCodeApp GetProtCardios(out List<ProtCardio> protCardios)
        {
            try
            {
                // Uses the ProtCardios set of the context, which holds the same type as the
                // inherited dbSet, and loads the whole table in one query.
                protCardios = this.Context.ProtCardios.ToList();
                return ErrorCodeApp.NONE;
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                protCardios = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                protCardios = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        public ErrorCodeApp GetProtCardioDefaults(string protID, out ProtCardioDef protDefault)
        {
            try
            {
                // Find checks tracked entities first and then queries by protID as the single key
                // value, so it works only while the protocol id is the whole key of that table.
                protDefault = this.Context.ProtCardioDefs.Find(protID);
                return ErrorCodeApp.NONE;
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                protDefault = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                protDefault = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        public ErrorCodeApp GetProtCardioLimits(string protID, out ProtCardioLimit protLimit)
        {
            try
            {
                // Same lookup against the limits set, run as its own query, so a caller needing
                // both defaults and limits makes two calls and checks two codes.
                protLimit = this.Context.ProtCardioLimits.Find(protID);
                return ErrorCodeApp.NONE;
            }
            catch (EntityException entityex)
            {
                ErrorLogFile.LogException(entityex);
                protLimit = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                protLimit = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }
    }
}
