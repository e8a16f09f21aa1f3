using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the Indication table of the DB.
    /// </summary>
    public interface IIndicationRepository : IGenericRepository<Indication>
    {
        /// <summary>
        /// Gets an Indication by indication ID.
        /// </summary>
        /// <param name="indicationID">The ID of the indication</param>
        Indication GetIndicationByID(int indicationID);

        /// <summary>
        /// Gets all indications for a specific patient.
        /// </summary>
        /// <param name="patientID">The id of the patient.</param>
        List<Indication> GetByPatientIDOrdered(int patientID);

        /// <summary>
        /// Gets the indication ID of the newest (with respect to date) indication.
        /// </summary>
        /// <param name="patientID">The ID of the patient whose indication is to be retrieved.</param>
        /// <param name="indID">The ID of the indication if one exists for the patient.</param>
        ErrorCodeApp GetLatestIndicationIDForPatient(int patientID, out int indID);

        /// <summary>
        /// Gets the indication ID of the active indication of the patient. If not active indication was found,
        /// an error occures.
        /// </summary>
        /// <param name="patientID">The ID of the patient whose indication is to be retrieved.</param>
        /// <param name="indID">The ID of the indication if an active one exists for the patient.</param>
        ErrorCodeApp GetActiveIndicationIDForPatient(int patientID, out int indID);
                
        /// <summary>
        /// Gets the injury ID of the active indication of the patient. If not active indication was found,
        /// an error occures
        /// </summary>
        /// <param name="patientID">The ID of the patient whose indication is to be retrieved.</param>
        /// <param name="injuryID">The ID of the injury if an active one exists for the patient.</param>
        ErrorCodeApp GetActiveInjuryIDForPatient(int patientID, out int injuryID);

        /// <summary>
        /// Gets the active indication of the patient. If no active indication is found, an error is returned.
        /// </summary>
        /// <param name="patientID">The ID of the patient whose indication is to be retrieved.</param>
        /// <param name="indication">The active indication of the patient.</param>
        ErrorCodeApp GetActiveIndicationForPatient(int patientID, out Indication indication);
            
        /// <summary>
        /// Checks if a given indication ID is valid
        /// </summary>
        /// <param name="indicationID">The id of the indication.</param>
        bool IndicationValid(int indicationID);

        /// <summary>
        /// Checks if a given indication ID exists in the system
        /// </summary>
        /// <param name="indicationID">The id of the indication.</param>
        /// <param name="exists"> When the method returns, it contains if the indication exists or not. </param>
        ErrorCodeApp IndicationExists(int indicationID, out bool exists);
        
        /// <summary>
        /// Checks if a given indication ID is assigned to the patent ID i.e. they are consistent
        /// </summary>
        /// <param name="indicationID">The id of the indication.</param>
        /// <param name="patientID">The id of the patient.</param>
        /// <param name="consistent"> When the method returns, it contains if the indication and patient are consistent or not. </param>
        ErrorCodeApp IndicationPatientConsistent(int indicationID, int patientID, out bool consistent);

        /// <summary>
        /// Checks if a physio ID exists to any indication.
        /// </summary>
        /// <param name="physioID">The ID to be checked.</param>
        bool PhysioIDInUse(int physioID);

        /// <summary>
        /// Checks if a referral clinic ID exists to any indication.
        /// </summary>
        /// <param name="referClinicID">The ID to be checked.</param>
        bool ReferClinicIDInUse(int referClinicID);

        /// <summary>
        /// Checks if an injury ID exists to any indication.
        /// </summary>
        /// <param name="injuryID">The ID to be checked.</param>
        bool InjuryIDInUse(int injuryID);

        /// <summary>
        /// Sets all indications with these physio IDs to null.
        /// </summary>
        /// <param name="physioIDs">The IDs to become unused.</param>
        void DeletePhysioIDsFromIndications(List<int> physioIDs);

        /// <summary>
        /// Sets all indications with these referral clinic IDs to null.
        /// </summary>
        /// <param name="referClinicIDs">The IDs to become unused.</param>
        void DeleteReferClinicIDsFromIndications(List<int> referClinicIDs);
    }
}
