/*
 * Reads the injury lookup table through the Entity Framework context that the generic base
 * repository holds, and answers existence checks, full lists and ID-to-name maps. No method lets
 * an exception escape: every query sits in a try block, any failure is written to ErrorLogFile,
 * and the caller gets a failure value instead. That value is false for the existence check, or
 * DatabaseReadError with a null out argument for the list and map, so callers must test the return
 * code before using the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Controller.Logger;


namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    /// This class defines the methods to access the injuries.
    /// </summary>
    public class InjuryRepository : GenericRepository<Injury>, IInjuryRepository
    {

        /// <summary>
        /// The context is only handed to the base class, and every query below reads it back
        /// through the inherited Context property.
        /// </summary>
        public InjuryRepository(BelroNorEntities context)
            : base(context)
        {
        }

        /// <summary>
        /// Checks whether the injury exists in the db.
        /// </summary>
        /// <param name="name">The name of the injury.</param>
        public bool InjuryExistsInDB(string name)
        {
            try
            {
                // The name match runs in the database, so case sensitivity follows the column
                // collation; with several rows named alike, FirstOrDefault still yields one, so
                // duplicates read as true.
                Injury q = Context.Injuries.Where(p => p.Name == name).FirstOrDefault();

                if (q != null)
                    return true;
                else
                    return false;
            }
            catch (System.Data.Entity.Core.EntityException ee)
            {
                ErrorLogFile.LogException(ee);
                // A failed query reads the same as a missing name, so callers cannot tell "not
                // found" from "database error".
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Get all injuries.
        /// </summary>
        /// <param name="injuries">When the method returns, contains all the injuries in the DB.</param>
        public ErrorCodeApp GetInjuries(out List<Injury> injuries)
        {
            try
            {
                // ToList loads the whole table at once; an empty table gives an empty list with
                // NoError, not an error.
                injuries = Context.Injuries.ToList();

                return ErrorCodeApp.NONE;
            }
            catch (System.Data.Entity.Core.EntityException ee)
            {
                ErrorLogFile.LogException(ee);
                // Null rather than an empty list signals the failure, so an unchecked caller would
                // dereference null.
                injuries = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                injuries = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Get all injuries with ID and name.
        /// </summary>
        /// <param name="injuries">When the method returns, contains all the injuries in the DB with the ID and name.</param>
        public ErrorCodeApp GetInjury_ID_Name(out Dictionary<int, string> injuries)
        {
            try
            {
                // ToDictionary throws on a repeated InjuryID; that exception falls to the general
                // catch and becomes DatabaseReadError with a null map.
                injuries = Context.Injuries.ToDictionary(i => i.InjuryID, i => i.Name);

                return ErrorCodeApp.NONE;
            }
            catch (System.Data.Entity.Core.EntityException ee)
            {
                ErrorLogFile.LogException(ee);
                injuries = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                injuries = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }
    }
}
