/*
 * Queries and updates indications, the records that link a patient to an injury, a physiotherapist
 * and a referring clinic, through the context inherited from the generic base. The per-patient
 * lookups load the patient and choose among its indications in memory. The latest indication is
 * the one with the greatest CreationDate, and the active one is the newest with no EndDate. The
 * InUse checks and the Delete methods share one convention: 0 in PhysioID, ReferClinicID or
 * InjuryID means no reference, so the deletes write 0 and the checks never report 0 as in use.
 * Errors are logged and turned into null, false, 0 or MSG_GENERAL_DB_ERROR rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using LorraZo.Model;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using System.Data.Entity.Core;
using static LorraZo.Controller.Logger;

namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    ///
    /// Implements data access repository for Indication
    ///
    /// </summary>
    public class IndicationRepository : GenericRepository<Indication>, IIndicationRepository
    {
        /// <summary>
        /// All queries run on this context. Changes made by the Delete methods stay pending on it
        /// until it is saved.
        /// </summary>
        public IndicationRepository(BelroNorEntities context) : base(context)
        {
            // Empty block
        }

        #region Public methods

        /// <summary>
        /// Returns null for a non-positive ID, for an ID with no row, and after a logged exception.
        /// A null result alone does not tell the caller which of these happened.
        /// </summary>
        public Indication GetIndicationByID(int indicationID)
        {
            if (indicationID <= 0)
            {
                return null;
            }

            try
            {
                Indication result = Context.Indications.Find(indicationID);

                return result;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Unlike the other per-patient lookups, this one does not check patientID, so a
        /// non-positive ID runs the query and returns an empty list. The list is ordered oldest
        /// first by CreationDate, and it is null only after an exception.
        /// </summary>
        public List<Indication> GetByPatientIDOrdered(int patientID)
        {
            try
            {
                List<Indication> result = Context.Indications.Where(i => i.PatientID == patientID)
                                                             .OrderBy(i => i.CreationDate).ToList();
                return result;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        public ErrorCodeApp GetLatestIndicationIDForPatient(int patientID, out int indID)
        {
            if (patientID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " + this + ": GetLatestIndicationIDForPatient(): patientID=" + patientID);
                indID = 0;
                return ErrorCodeApp.NONE;
            }

            try
            {
                Patient patient = Context.Patients.Find(patientID);

                if (patient != null)
                {
                    // Sorting ascending and taking the last element picks the greatest
                    // CreationDate. For indications created first, second and third, the third
                    // one's ID is returned. OrderBy keeps collection order among equal dates, so a
                    // tie goes to the one later in the collection. Ended indications count as
                    // well.
                    Indication latestInd = patient.indications.OrderBy(i => i.CreationDate).ToList().LastOrDefault();

                    if (latestInd != null)
                    {
                        indID = latestInd.IndicationID;
                        return ErrorCodeApp.NONE;
                    }
                }

                // Reached both for an unknown patient and for a patient with no indications, and
                // both cases give 0 with MSG_OK.
                indID = 0;
                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                indID = 0;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                indID = 0;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Uses the same guard and return codes as GetLatestIndicationIDForPatient, but only open
        /// indications, those without an EndDate, can be chosen.
        /// </summary>
        public ErrorCodeApp GetActiveIndicationIDForPatient(int patientID, out int indID)
        {
            if (patientID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " + this + ": GetActiveIndicationIDForPatient(): patientID=" + patientID);
                indID = 0;
                return ErrorCodeApp.NONE;
            }

            try
            {
                Patient patient = Context.Patients.Find(patientID);

                if (patient != null)
                {
                    // The newest open indication wins. If the first and third created are open and
                    // the second has ended, the third is picked. A patient whose indications have
                    // all ended gets 0.
                    Indication activeInd = patient.indications.Where(i => !i.EndDate.HasValue)
                                                              .OrderByDescending(i => i.CreationDate).FirstOrDefault();

                    if (activeInd != null)
                    {
                        indID = activeInd.IndicationID;
                        return ErrorCodeApp.NONE;
                    }
                }

                indID = 0;
                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                indID = 0;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                indID = 0;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Chooses the active indication by the same rule as GetActiveIndicationIDForPatient and
        /// returns its InjuryID. That InjuryID may itself be 0, which the caller cannot tell apart
        /// from having no active indication.
        /// </summary>
        public ErrorCodeApp GetActiveInjuryIDForPatient(int patientID, out int injuryID)
        {
            if (patientID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " + this + ": GetActiveInjuryIDForPatient(): patientID=" + patientID);
                injuryID = 0;
                return ErrorCodeApp.NONE;
            }

            try
            {
                Patient patient = Context.Patients.Find(patientID);

                if (patient != null)
                {
                    Indication activeInd = patient.indications.Where(i => !i.EndDate.HasValue)
                                                              .OrderByDescending(i => i.CreationDate).FirstOrDefault();

                    if (activeInd != null)
                    {
                        injuryID = activeInd.InjuryID;
                        return ErrorCodeApp.NONE;
                    }
                }

                injuryID = 0;
                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                injuryID = 0;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                injuryID = 0;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Returns the entity itself rather than its ID. The indication is null for a non-positive
        /// ID, for an unknown patient, or when no indication is open, and all three cases return
        /// MSG_OK.
        /// </summary>
        public ErrorCodeApp GetActiveIndicationForPatient(int patientID, out Indication indication)
        {
            if (patientID <= 0)
            {
                ErrorLogFile.LogRaw("Precondition FAILED: " + this + ": GetActiveIndicationForPatient(): patientID=" + patientID);
                indication = null;
                return ErrorCodeApp.NONE;
            }

            try
            {
                Patient patient = Context.Patients.Find(patientID);

                if (patient != null)
                {
                    Indication activeInd = patient.indications.Where(i => !i.EndDate.HasValue)
                                                              .OrderByDescending(i => i.CreationDate).FirstOrDefault();

                    // FirstOrDefault yields null when no indication is open, so this one
                    // assignment also covers that case.
                    indication = activeInd;
                }
                else
                {
                    indication = null;
                }

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                indication = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                indication = null;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// An indication is valid only if it exists and its InjuryID is not 0, the value
        /// InjuryIDInUse treats as no injury. A failed lookup is logged and reported as false, the
        /// same as an invalid indication.
        /// </summary>
        public bool IndicationValid(int indicationID)
        {
            if (indicationID <= 0)
            {
                return false;
            }

            try
            {
                Indication ind = Context.Indications.Find(indicationID);

                if (ind != null)
                {
                    return (ind.InjuryID == 0) ? false : true;
                }

                return false;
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

        /// <summary>
        /// Reports only whether the row is present. Unlike IndicationValid, it separates a database
        /// error (MSG_GENERAL_DB_ERROR) from a missing row (MSG_OK with false).
        /// </summary>
        public ErrorCodeApp IndicationExists(int indicationID, out bool exists)
        {
            if (indicationID <= 0)
            {
                exists = false;
                return ErrorCodeApp.NONE;
            }

            try
            {
                Indication ind = Context.Indications.Find(indicationID);

                exists = ind == null ? false : true;

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                exists = false;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                exists = false;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// consistent is true only when the indication's PatientID equals patientID. A non-positive
        /// ID on either side gives false with MSG_OK without querying.
        /// </summary>
        public ErrorCodeApp IndicationPatientConsistent(int indicationID, int patientID, out bool consistent)
        {
            if (indicationID <= 0 || patientID <= 0)
            {
                consistent = false;
                return ErrorCodeApp.NONE;
            }

            try
            {
                Indication ind = Context.Indications.Find(indicationID);

                consistent = ind != null && ind.PatientID == patientID;

                return ErrorCodeApp.NONE;
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                consistent = false;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                consistent = false;
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Returns true as soon as one indication references the physiotherapist, because Where
        /// with FirstOrDefault fetches at most one row. An ID of 0 is answered false without a
        /// query, because 0 is what DeletePhysioIDsFromIndications writes for a removed
        /// physiotherapist. An exception is logged and also reported as false.
        /// </summary>
        public bool PhysioIDInUse(int physioID)
        {
            try
            {
                if (physioID == 0)
                {
                    return false;
                }

                Indication ind = Context.Indications.Where(i => i.PhysioID == physioID).FirstOrDefault();

                if (ind != null)
                {
                    return true;
                }

                return false;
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

        /// <summary>
        /// Runs the same check against ReferClinicID. Zero is what
        /// DeleteReferClinicIDsFromIndications leaves behind, so it is never reported as in use.
        /// </summary>
        public bool ReferClinicIDInUse(int referClinicID)
        {
            try
            {
                if (referClinicID == 0)
                {
                    return false;
                }

                Indication ind = Context.Indications.Where(i => i.ReferClinicID == referClinicID).FirstOrDefault();

                if (ind != null)
                {
                    return true;
                }

                return false;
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

        /// <summary>
        /// Runs the same check against InjuryID, with 0 again meaning no reference.
        /// </summary>
        public bool InjuryIDInUse(int injuryID)
        {
            try
            {
                if (injuryID == 0)
                {
                    return false;
                }

                Indication ind = Context.Indications.Where(i => i.InjuryID == injuryID).FirstOrDefault();

                if (ind != null)
                {
                    return true;
                }

                return false;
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

        /// <summary>
        /// A null or empty list returns at once without a query. Otherwise every indication that
        /// references a listed physiotherapist has its PhysioID set to 0. With physioIDs [3, 7],
        /// indications pointing at 3 or 7 end up with 0, and those pointing elsewhere are left
        /// untouched.
        /// </summary>
        public void DeletePhysioIDsFromIndications(List<int> physioIDs)
        {
            if (physioIDs == null || physioIDs.Count < 1)
            {
                return;
            }

            try
            {
                // Entity Framework translates Contains on the captured list into an IN condition,
                // so the filter runs as a single database query.
                List<Indication> inds = Context.Indications.Where(i => physioIDs.Contains(i.PhysioID)).ToList();

                foreach (Indication ind in inds)
                {
                    // The change is made only on the tracked entities. It reaches the database
                    // when the shared context is saved, so a caller that needs it stored must save
                    // that same context afterwards.
                    ind.PhysioID = 0;
                }
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Works like DeletePhysioIDsFromIndications but for referring clinics, with the same
        /// empty-list shortcut and the same need for a later save. Because the method returns
        /// nothing, failures are only logged.
        /// </summary>
        public void DeleteReferClinicIDsFromIndications(List<int> referClinicIDs)
        {
            if (referClinicIDs == null || referClinicIDs.Count < 1)
            {
                return;
            }

            try
            {
                List<Indication> inds = Context.Indications.Where(i => referClinicIDs.Contains(i.ReferClinicID)).ToList();

                foreach (Indication ind in inds)
                {
                    ind.ReferClinicID = 0;
                }
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        #endregion // Public methods

    }
}
