/*
 * Patient look-ups for a card read in client mode. GetPatientData finds the patient whose custom ID
 * is the PID written on the card; GetMaxTestAttempt counts that patient's test results done on the
 * card's test date, which ApplicationController compares with PrintCode.MAX_TEST_ATTEMPT. Each call
 * uses its own short-lived UnitOfWork. A failed query is reported through the error code, never
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main
{
    /// <summary>
    /// Outcome of PatientService.GetPatientData.
    /// </summary>
    public enum ErrorCodePatientService
    {
        NONE = 0,
        /// <summary>
        /// No patient has the custom ID (or the ID is empty); the patient data is null.
        /// </summary>
        PATIENT_NOT_FOUND,
        /// <summary>
        /// The database could not be queried; the card data must not be processed further.
        /// </summary>
        SQLERROR_SHOWSTOPPER,
    }

    /// <summary>
    /// The patient found by PatientService.GetPatientData.
    /// </summary>
    public class PatientData
    {
        /// <summary>
        /// Database ID (Patient.PatientID).
        /// </summary>
        public int PatientId { get; set; }
        public string CustomId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    /// <summary>
    /// Result of PatientService.GetMaxTestAttempt: the error code and the number of test attempts.
    /// </summary>
    public class MaxTestAttemptResult
    {
        public ErrorCodeApp ErrorCode { get; set; }
        public int MaxTestAttempt { get; set; }
    }

    public static class PatientService
    {
        /// <summary>
        /// Finds the patient whose custom ID equals pin. If several share it, the first the
        /// database returns is used. patientData is null unless NONE is returned.
        /// </summary>
        public static ErrorCodePatientService GetPatientData(string pin, out PatientData patientData)
        {
            patientData = null;
            if (string.IsNullOrEmpty(pin))
                return ErrorCodePatientService.PATIENT_NOT_FOUND;

            try
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // Find returns null when the query failed and an empty list when nothing
                    // matched.
                    IList<Patient> patients = uow.Patients.Find(p => p.CustomID == pin);
                    if (patients == null)
                        return ErrorCodePatientService.SQLERROR_SHOWSTOPPER;

                    Patient patient = patients.FirstOrDefault();
                    if (patient == null)
                        return ErrorCodePatientService.PATIENT_NOT_FOUND;

                    patientData = new PatientData()
                    {
                        PatientId = patient.PatientID,
                        CustomId = patient.CustomID,
                        FirstName = patient.FirstName,
                        LastName = patient.Surname
                    };
                    return ErrorCodePatientService.NONE;
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return ErrorCodePatientService.SQLERROR_SHOWSTOPPER;
            }
        }

        /// <summary>
        /// Counts the test results of the patient done on the calendar day of testDate (the result
        /// just read from the card, already saved, included). ErrorCode is NONE with the count,
        /// DB_NO_DATA_FOUND when there is no such patient (patientId 0 or unknown), or the
        /// repository's error code when the database could not be read (count 0).
        /// </summary>
        public static MaxTestAttemptResult GetMaxTestAttempt(DateTime testDate, int patientId)
        {
            MaxTestAttemptResult result = new MaxTestAttemptResult() { ErrorCode = ErrorCodeApp.NONE, MaxTestAttempt = 0 };
            if (patientId <= 0)
            {
                result.ErrorCode = ErrorCodeApp.DB_NO_DATA_FOUND;
                return result;
            }

            try
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    bool exists;
                    ErrorCodeApp error = uow.Patients.PatientExists(patientId, out exists);
                    if (error != ErrorCodeApp.NONE)
                    {
                        result.ErrorCode = error;
                        return result;
                    }
                    if (!exists)
                    {
                        result.ErrorCode = ErrorCodeApp.DB_NO_DATA_FOUND;
                        return result;
                    }

                    List<TestResult> tests;
                    error = uow.TestResults.GetDateOrderedTestResultsByPatientID(patientId, out tests);
                    if (error != ErrorCodeApp.NONE)
                    {
                        result.ErrorCode = error;
                        return result;
                    }

                    DateTime day = testDate.Date;
                    result.MaxTestAttempt = (tests == null) ? 0 : tests.Count(t => t.DoneDate.Date == day);
                    return result;
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                result.ErrorCode = ErrorCodeApp.EF_CONNECT_FAIL;
                return result;
            }
        }
    }
}
