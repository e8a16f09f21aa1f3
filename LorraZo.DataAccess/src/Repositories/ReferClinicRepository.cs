/*
 * Reads referring clinics through the Entity Framework context inherited from GenericRepository.
 * Each method catches every exception, writes it to the error log and reports failure as a value
 * instead of throwing: false for the existence check, or Error7 with the out collection set to
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using System.Data.Entity.Core;

namespace LorraZo.DataAccess.Repositories
{
	public class ReferClinicRepository : GenericRepository<ReferClinic>, IReferClinicRepository
	{
		#region Ctor
        public ReferClinicRepository(BelroNorEntities context) : base(context)
        {
        }
		#endregion

        #region Public Methods

        /// <summary>
        /// Returns true when at least one clinic has exactly this name. False comes back both for
        /// no match and for a failed query, so the caller cannot tell the two apart.
        /// </summary>
        public bool ReferClinicExistsInDB(string clinicName)
        {
		    try
		    {
                var result = Context.ReferClinics.Where(p => p.Clinic == clinicName).FirstOrDefault();
                
                if (result != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
		    }
		    catch(EntityException ex)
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
        
        public ErrorCodeApp GetReferClinics(out List<ReferClinic> clinics)
        {
            try
            {
                // Loads the whole ReferClinics table into memory; an empty table gives an empty
                // list with Success, not null.
                clinics = Context.ReferClinics.ToList();

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                clinics = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                clinics = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        public ErrorCodeApp GetReferClinic_ID_Clinic(out Dictionary<int, ReferClinic> clinics)
        {
            try
            {
                // Keys each clinic by ReferClinicID; if two rows shared an ID, ToDictionary would
                // throw and the method would return Error7 with clinics set to null.
                clinics = Context.ReferClinics.ToDictionary(r => r.ReferClinicID, r => r);

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                clinics = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                clinics = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }
        #endregion
    }
}
