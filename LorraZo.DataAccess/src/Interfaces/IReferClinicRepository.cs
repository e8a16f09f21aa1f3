/*
 * Contract for the referral clinic repository; unlike the injury and physio maps, its dictionary
 * maps each ID to the whole ReferClinic entity rather than a name.
 */
using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{    
	/// <summary>
	/// Definition of methods for access to the Referral Clinics table of the DB.
	/// </summary>
	public interface IReferClinicRepository : IGenericRepository<ReferClinic>
	{
        bool ReferClinicExistsInDB(string name);
        ErrorCodeApp GetReferClinics(out List<ReferClinic> clinics);
        ErrorCodeApp GetReferClinic_ID_Clinic(out Dictionary<int, ReferClinic> clinics);
    }
}
