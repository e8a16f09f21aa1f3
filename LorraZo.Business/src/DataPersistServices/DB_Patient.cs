/*
 * Reads and inserts patients, with each call opening its own unit of work that is disposed at the
 * end. A lookup that throws is logged and yields null. An insert stamps the update date, saves,
 * and returns the new patient ID, or 0 together with an error code when the save reports an error
 * or throws.
 */
using System;

namespace LorraZo.Business.DataPersistServices
{
    public class DB_Patient
    {
        public static Model.Patient GetPatient(int patientID)
        {
            // Stays null when the lookup throws, so callers must be ready for a null patient.
            Model.Patient patient = null;
            using (var uow = new DataAccess.Repositories.UnitOfWork())
            {
                try
                {
                    patient = uow.Patients.GetByPrimaryKey(patientID);
                }
                catch (Exception ex)
                {
                    // write to log-file
                    Controller.Logger.ErrorLogFile.LogException(ex);
                }
            }
            return patient;
        }

        public static int SaveNewPatient(Model.Patient newPatient, out Model.ErrorCodeApp errorCode)
        {
            // Set before the unit of work opens, so the object keeps this date even if the insert
            // fails. DateTime.Today carries midnight as its time of day.
            newPatient.UpdateDate = DateTime.Today;
            using (var uow = new DataAccess.Repositories.UnitOfWork())
            {
                try
                {
                    uow.Patients.Insert(newPatient);
                    int saveChangeCount;
                    errorCode = uow.SaveUow(out saveChangeCount);
                    if (errorCode != Model.ErrorCodeApp.NONE)
                    {
                        return 0;
                    }
                }
                catch (Exception ex)
                {
                    // write to log-file
                    Controller.Logger.ErrorLogFile.LogException(ex);
                    errorCode = Model.ErrorCodeApp.DB_SAVE_ENTITY_INVALID;
                    return 0;
                }
            }
            // Read after the save succeeded; a 0 from either failure branch means no patient was
            // stored.
            return newPatient.PatientID;
        }
    }
}
