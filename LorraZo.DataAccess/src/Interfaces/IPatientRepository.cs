using System;
using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Interfaces
{    
    /// <summary>
    /// Definition of methods for access to the Patient table of the DB.
    /// </summary>
    public interface IPatientRepository : IGenericRepository<Patient>
    {
        /// <summary>
        /// Gets the names and Ids of all Patients.
        /// </summary>
        ErrorCodeApp GetPatientNames(out List<PatientName> patientNames);

        /// <summary>
        /// Gets the Ids and names of all patients who have an active indication
        /// </summary>
        ErrorCodeApp GetPatientNamesWithActiveIndication(out List<PatientName> patientNames);
        
        /// <summary>
        /// Gets the Ids and names of all patients with specific date of birth
        /// </summary>
        ErrorCodeApp GetPatientNamesWithDOB(DateTime dob, out List<PatientName> patientNames);

        /// <summary>
        /// Gets the name and id of the Patient for a given patient ID.
        /// </summary>
        /// <param name="patientID">ID of the Patient</param>
        /// <param name="patientName">The name and Id of the Patient</param>
        ErrorCodeApp GetPatientName(int patientID, out PatientName patientName);

        /// <summary>
        /// Gets if a patient with a certain ID exists in the system.
        /// </summary>
        /// <param name="patientID">The id of the patient.</param>
        /// <param name="exists">When the method returns, contains if the patient exists (true) or not (false)</param>
        ErrorCodeApp PatientExists(int patientID, out bool exists);

        /// <summary>
        /// Gets all the patients in the system.
        /// </summary>
        /// <param name="patients">When the method returns, contains a list of patients.</param>
        ErrorCodeApp GetAllPatients(out List<Patient> patients);

        /// <summary>
        /// Gets the ID of the patient for a given indication ID.
        /// </summary>
        /// <param name="indicationID">ID of the indication</param>
        int GetPatientIDFromIndicationID(int indicationID);

        /// <summary>
        /// Gets the age of the patient calculated from the birth date stored.
        /// </summary>
        /// <param name="testResultID">ID of the test result</param>
        int GetPatientAgeFromTestResultID(int testResultID);
       
        /// <summary>
        /// Gets the number of indications for a patient.
        /// </summary>
        /// <param name="patientID">ID of the patient</param>
        int GetPatientIndicationCount(int patientID);

        /// <summary>
        /// Retrieves the maxHR setting of a patient.
        /// </summary>
        /// <param name="patientID">ID of the patient</param>
        int GetPatientMaxHR(int patientID);

        /// <summary>
        /// Determines whether the custom identifer is already used by another patient.
        /// </summary>
        /// <param name="customID">The custom identifier.</param>
        bool DoesCustomIDExist(string customID);

        /// <summary>
        /// Determines whether the custom identifier is used by another patient than the one specified.
        /// </summary>
        /// <param name="customID">The custom identifier.</param>
        /// <param name="checkPatientID">The patient identifier.</param>
        bool IsCustomIDUniqueForPatient(string customID, int checkPatientID);

        /// <summary>
        /// Gets the patient with the custom identifier.
        /// If no identifier is found, null is returned.
        /// </summary>
        /// <param name="customID">The custom identifier.</param>
        Patient GetPatientWithCustomID(string customID);

        /// <summary>
        /// Deletes the extra01 info for all patients.
        /// </summary>
        void DeleteAllExtra1Data();

        /// <summary>
        /// Deletes the extra02 info for all patients.
        /// </summary>
        void DeleteAllExtra2Data();

        /// <summary>
        /// Retrieves the concept test for a patient.
        /// </summary>
        /// <param name="patientID">The ID of the patient.</param>
        /// <param name="exers">When the method returns, contains the exercise IDs of the test.</param>
        /// <param name="extras">When the method returns, contains of the extra manual tests of the test.</param>
        ErrorCodeApp GetConceptTest(int patientID, out List<int> exers, out List<int> extras);

        /// <summary>
        /// Overwrites the entire concept test for a patient.
        /// If no test for a patient exists, a new one is created.
        /// </summary>
        /// <param name="patientID">The ID of the patient.</param>
        /// <param name="exers">The exercise IDs for the exercises in the test.</param>
        /// <param name="manuals">The IDs for the manual tests in the test.</param>
        /// <returns>True, if it succeeds, else false.</returns>
        bool OverwriteConceptTest(int patientID, List<int> exers, List<int> manuals);

        /// <summary>
        /// Retrieves the concept training for a patient.
        /// </summary>
        /// <param name="patientID">The ID of the patient.</param>
        /// <param name="concept">When the method returns, contains the training for the patient.</param>
        ErrorCodeApp GetConceptTraining(int patientID, out ConceptTraining concept);

        /// <summary>
        /// Overwrites the entire concept training for a patient.
        /// If no training for a patient exists, a new one is created.
        /// </summary>
        /// <param name="patientID">The ID of the patient.</param>
        /// <param name="conceptTraining">The training to store.</param>
        /// <returns>True, if it succeeds, else false.</returns>
        bool OverwriteConceptTraining(int patientID, ConceptTraining conceptTraining);

        /// <summary>
        /// Deletes the entire concept training for a patient.
        /// </summary>
        /// <param name="patientID">The ID of the patient.</param>
        /// <returns>True, if it succeeds, else false.</returns>
        bool DeleteConceptTraining(int patientID);

        /// <summary>
        /// Get all the training items for a patient's concept training ordered by ascending sequence number.
        /// </summary>
        /// <param name="conceptID">Specifies the ID of the training plan of the patient.</param>
        /// <param name="orderedItems">When the method returns, contains the list of training items.</param>
        /// <returns>Returncode</returns>
        ErrorCodeApp GetOrderedConceptTrainingItems(int conceptID, out List<ITrainingItem> orderedItems);

        /// <summary>
        /// Gets the list of series for a given concept training item.
        /// The item is returned in the order given by the sequence number.
        /// </summary>
        /// <param name="conceptItemID">Specifies the concept training item whose series are to be read.</param>
        /// <param name="seriesType">Specifies the series type.</param>
        /// <param name="orderedItems">When the method returns, contains the list of series.</param>
        /// <returns>Returncode</returns>
        ErrorCodeApp GetOrderedConceptItemSeriesList(int conceptItemID, SeriesType seriesType, out List<IFavSerie> orderedItems);
    }
}
