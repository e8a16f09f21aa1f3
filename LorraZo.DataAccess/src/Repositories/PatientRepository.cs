/*
 * Reads and edits patient data through an Entity Framework context: name lists, lookups by ID,
 * date of birth or custom ID, age, maximum heart rate, and each patient's planned test and
 * training concept. Most queries follow one pattern: they run inside a try, log any exception, and
 * report failure either as ScopeCreationFailed or as a fallback value such as 0, false, true or
 * null. Edit methods only change entities tracked by the shared context and never save, so their
 * changes take effect only when that context is saved. Deleting a training concept walks down from
 * the concept to its items and their series and removes the children before the parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using LorraZo.DataAccess.Model;

using LorraZo.DataAccess.Interfaces;
using LorraZo.Model;
using LorraZo.Common.Extensions;
using System.Data.Entity.Core;
using static LorraZo.Controller.Logger;

namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    /// Repository for patient entities; every member works on the inherited Context, so all reads
    /// and pending edits share one unit of work.
    /// </summary>
    public class PatientRepository : GenericRepository<Patient>, IPatientRepository
    {
        public PatientRepository(BelroNorEntities context) : base(context)
        {
        }
        /// <summary>
        /// Projects each patient into a PatientName with only ID and names, so the query reads just
        /// those three columns.
        /// </summary>
        public ErrorCodeApp GetPatientNames(out List<PatientName> patientNames)
        {
            try
            {
                var query = Context.Patients.Select(p => new PatientName
                {
                    PatientID = p.PatientID,
                    FirstName = p.FirstName,
                    Surname = p.Surname
                });
                patientNames = query.ToList();
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                patientNames = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                patientNames = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
        }
        public ErrorCodeApp GetPatientNamesWithActiveIndication(out List<PatientName> patientNames)
        {
            try
            {
                // An indication with no EndDate counts as active.
                var query = Context.Indications.Where(i => i.EndDate == null);
                // Materialises the patient IDs first, which costs a second round trip; the
                // Contains call below then becomes an IN list over them.
                var patientIDs = query.Select(i => i.PatientID).ToList();
                // A patient with several open indications appears several times in patientIDs but
                // only once in the result, because the filter runs over patients, not indications.
                // Example: open indications for patients 3, 3 and 7 give patients 3 and 7.
                var patientQuery = Context.Patients.Where(p => patientIDs.Contains(p.PatientID));
                var richerQuery = patientQuery.Select(p => new PatientName
                {
                    PatientID = p.PatientID,
                    FirstName = p.FirstName,
                    Surname = p.Surname
                });
                patientNames = richerQuery.ToList();
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                patientNames = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                patientNames = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
        }
        public ErrorCodeApp GetPatientNamesWithDOB(DateTime dob, out List<PatientName> patientNames)
        {
            try
            {
                // Exact DateTime equality: a stored value that carries a time of day does not
                // match a date-only dob.
                var query = Context.Patients.Where(p => p.DateOfBirth == dob);
                var richerQuery = query.Select(p => new PatientName
                {
                    PatientID = p.PatientID,
                    FirstName = p.FirstName,
                    Surname = p.Surname
                });
                patientNames = richerQuery.ToList();
                return ErrorCodeApp.NONE;;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                patientNames = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                patientNames = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
        }
        public ErrorCodeApp GetPatientName(int patientID, out PatientName patientName)
        {
            try
            {
                // Find checks entities already tracked by the context before querying the database
                // and returns null when no row has that key.
                Patient patient = Context.Patients.Find(patientID);
                // An unknown ID is not an error: the method returns NoError with a null
                // patientName, so callers must test the output as well as the code.
                if (patient == null)
                    patientName = null;
                else
                    patientName = new PatientName
                    {
                        PatientID = patient.PatientID,
                        FirstName = patient.FirstName,
                        Surname = patient.Surname,
                    };
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                patientName = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                patientName = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
        }
        public ErrorCodeApp PatientExists(int patientID, out bool exists)
        {
            // IDs of zero or below are treated as absent without touching the database.
            if (patientID <= 0)
            {
                exists = false;
                return ErrorCodeApp.NONE;
            }
            try
            {
                exists = Context.Patients.Find(patientID) != null;
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                exists = false;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                exists = false;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
        }
        /// <summary>
        /// A return of 0 covers three cases alike: a non-positive ID, an unknown indication, and a
        /// failed query.
        /// </summary>
        public int GetPatientIDFromIndicationID(int indicationID)
        {
            if (indicationID <= 0) return 0;
            try
            {
                Indication indication = Context.Indications.Find(indicationID);
                if (indication == null) return 0;
                return indication.PatientID;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
        }
        public int GetPatientAgeFromTestResultID(int testResultID)
        {
            try
            {
                // Goes from the test result to its indication and then to the patient; if either
                // lookup finds nothing, the null dereference throws and the general catch turns it
                // into 0.
                int patientID = Context.TestResults.Find(testResultID).indication.PatientID;
                return Context.Patients.Find(patientID).Age;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
        }
        public int GetPatientIndicationCount(int patientID)
        {
            try
            {
                Patient patient = Context.Patients.Find(patientID);
                // Counts every indication linked to the patient, whether or not it has ended; 0
                // also means the patient was not found.
                return (patient != null) ? patient.indications.Count : 0;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
        }
        public ErrorCodeApp GetAllPatients(out List<Patient> patients)
        {
            try
            {
                // Loads whole Patient entities, and they stay tracked by the context.
                patients = Context.Patients.ToList();
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                patients = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                patients = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
        }
        public int GetPatientMaxHR(int patientID)
        {
            try
            {
                // An unknown patientID makes Find return null, and the resulting exception becomes
                // 0, so 0 cannot be told apart from a failure.
                return Context.Patients.Find(patientID).MaxHR;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return 0;
            }
        }
        /// <summary>
        /// True only when at least one patient carries this custom ID; empty input is answered
        /// false without a query.
        /// </summary>
        public bool DoesCustomIDExist(string customID)
        {
            if (customID.IsStringEmpty())
                return false;
            try
            {
                var query = Context.Patients.Where(p => p.CustomID == customID);
                var query2 = query.Select(p => p.PatientID);
                // FirstOrDefault on an int yields 0 when no patient matches, so the test below
                // depends on real patient IDs being positive. Example: no match gives 0 and the
                // answer false; a match with ID 12 gives true.
                int patientIDCustomID = query2.FirstOrDefault();
                if (patientIDCustomID > 0)
                    return true;
                else
                    return false;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }
        /// <summary>
        /// Answers whether customID may be used by checkPatientID: true when no patient has it or
        /// only that patient does.
        /// </summary>
        public bool IsCustomIDUniqueForPatient(string customID, int checkPatientID)
        {
            if (customID.IsStringEmpty())
                return true;
            try
            {
                var query = Context.Patients.Where(p => p.CustomID == customID);
                var query2 = query.Select(p => p.PatientID);
                List<int> patientIDs = query2.ToList();
                // Any holder other than the patient being checked makes the ID non-unique.
                // Example: the ID is held by patients 4 and 9 and the check is for 4; 9 differs,
                // so the result is false.
                foreach (int id in patientIDs)
                {
                    if (id != checkPatientID)
                        return false;
                }
                return true;
            }
            catch (EntityException e)
            {
                // On a failed query this method answers true, the same as a unique ID.
                ErrorLogFile.LogException(e);
                return true;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return true;
            }
        }




        public Patient GetPatientWithCustomID(string customID)
        {
            if (customID.IsStringEmpty())
                return null;
            try
            {
                // If several patients share the custom ID, the first one the database returns is
                // used.
                return Context.Patients.Where(p => p.CustomID == customID).FirstOrDefault();
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }
        /// <summary>
        /// Blanks Extra1 on every patient by loading all of them into the context; nothing is
        /// written until the context is saved.
        /// </summary>
        public void DeleteAllExtra1Data()
        {
            List<Patient> patients = Context.Patients.ToList();
            foreach (Patient p in patients)
            {
                p.Extra1 = "";
            }
        }
        /// <summary>
        /// Same as the Extra1 variant, for Extra2.
        /// </summary>
        public void DeleteAllExtra2Data()
        {
            List<Patient> patients = Context.Patients.ToList();
            foreach (Patient p in patients)
            {
                p.Extra2 = "";
            }
        }



        public ErrorCodeApp GetConceptTest(int patientID, out List<int> exers, out List<int> extras)
        {
            // The outputs are set to empty lists before the try, so callers always get non-null
            // lists, even for an unknown patient or a failed query.
            exers = new List<int>();
            extras = new List<int>();
            try
            {
                Patient patient = Context.Patients.Find(patientID);
                if (patient != null)
                {
                    // Returns only the referenced exercise and extra-test IDs, in the order of the
                    // navigation collections.
                    exers = patient.concepttest_exercises.Select(c => c.ExerciseID).ToList();
                    extras = patient.concepttest_extras.Select(c => c.ExtraTestID).ToList();
                }
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
        }
        /// <summary>
        /// Replaces the patient's planned test: false for an unknown patient or an error, true once
        /// the collections have been rebuilt in the context.
        /// </summary>
        public bool OverwriteConceptTest(int patientID, List<int> exers, List<int> extras)
        {
            try
            {
                Patient patient = Context.Patients.Find(patientID);

                if (patient == null) return false;

                // Both collections are emptied before new entries are added, so the result holds
                // exactly the given IDs, duplicates included.
                patient.concepttest_exercises.Clear();
                patient.concepttest_extras.Clear();
                foreach (int i in exers)
                {
                    // Each new row carries only its ExerciseID; the link to the patient comes from
                    // adding it to the patient's collection.
                    patient.concepttest_exercises.Add(new ConceptTestExercise
                    {
                        ExerciseID = i
                    });
                }
                foreach (int i in extras)
                {
                    patient.concepttest_extras.Add(new ConceptTestExtra
                    {
                        ExtraTestID = i
                    });
                }
                return true;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }



        public ErrorCodeApp GetConceptTraining(int patientID, out ConceptTraining concept)
        {
            concept = null;
            try
            {
                Patient patient = Context.Patients.Find(patientID);
                if (patient != null)
                {
                    // The first concept is taken; OverwriteConceptTraining clears the existing one
                    // before adding another, which keeps one per patient.
                    concept = patient.concept_trainings.FirstOrDefault();
                }
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
        }
        public bool OverwriteConceptTraining(int patientID, ConceptTraining conceptTraining)
        {
            // A null concept counts as success and leaves the existing concept untouched.
            if (conceptTraining == null) return true;

            try
            {
                Patient patient = Context.Patients.Find(patientID);
                if (patient == null) return false;
                // The old concept, with its items and series, must be marked for removal before
                // the new one is attached; otherwise the patient would end up with two concepts
                // and GetConceptTraining would return only the first.
                if (!ClearConceptTraining(patientID)) return false;
                patient.concept_trainings.Add(conceptTraining);
                return true;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }
        public bool DeleteConceptTraining(int patientID)
        {
            try
            {
                // ClearConceptTraining catches its own exceptions, so it reports failure here as
                // false in most cases; these catches cover anything that escapes it.
                return ClearConceptTraining(patientID);
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }
        /// <summary>
        /// Combines the concept's two item kinds into one list sorted by SeqNr. Example: misc items
        /// with SeqNr 1 and 3 and a motion item with SeqNr 2 give the order 1, 2, 3.
        /// </summary>
        public ErrorCodeApp GetOrderedConceptTrainingItems(int conceptID, out List<ITrainingItem> orderedItems)
        {
            try
            {
                // An unknown conceptID makes Find return null, and the exception leads to a null
                // list with ScopeCreationFailed. The second Find below returns the same entity,
                // already tracked by the context.
                var misc = Context.ConceptTrainings.Find(conceptID).concept_trainitems.ToList<ITrainingItem>();
                var motion = Context.ConceptTrainings.Find(conceptID).concept_motiontrainitems.ToList<ITrainingItem>();
                var merged = new List<ITrainingItem>();
                merged.AddRange(misc);
                merged.AddRange(motion);
                // OrderBy is stable, so for equal SeqNr values misc items stay ahead of motion
                // items.
                orderedItems = merged.OrderBy(t => t.SeqNr).ToList();
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                orderedItems = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                orderedItems = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
        }
        /// <summary>
        /// conceptItemID must come from the table that matches seriesType: strength, cardio and
        /// mill look in ConceptTrainItems, free movement looks in ConceptMotionTrainItems.
        /// </summary>
        public ErrorCodeApp GetOrderedConceptItemSeriesList(int conceptItemID, Enums.SeriesType seriesType,
            out List<IFavSerie> orderedItems)
        {
            try
            {
                // Each case returns that item's series sorted by SeqNr, exposed through the shared
                // IFavSerie interface.
                switch (seriesType)
                {
                    case Enums.SeriesType.SERIES_STRENGTH:
                        var strengthSeries = Context.ConceptTrainItems.Find(conceptItemID).concept_strengthserieses;
                        orderedItems = strengthSeries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;
                    case Enums.SeriesType.SERIES_CARDIO:
                        var cardioSeries = Context.ConceptTrainItems.Find(conceptItemID).concept_cardioserieses;
                        orderedItems = cardioSeries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;
                    case Enums.SeriesType.SERIES_MILL:
                        var millSeries = Context.ConceptTrainItems.Find(conceptItemID).concept_millserieses;
                        orderedItems = millSeries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;
                    case Enums.SeriesType.SERIES_MOTION:
                        var motionSeries = Context.ConceptMotionTrainItems.Find(conceptItemID).concept_motionserieses;
                        orderedItems = motionSeries.OrderBy(s => s.SeqNr).ToList<IFavSerie>();
                        break;
                    // An unhandled series type yields a null list but still returns NoError.
                    default:
                        orderedItems = null;
                        break;
                }
                return ErrorCodeApp.NONE;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                orderedItems = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                orderedItems = null;
                return ErrorCodeApp.EF_CONTEXT_ERROR;
            }
        }

        /// <summary>
        /// Marks the patient's concept, all its items and all their series for deletion in the
        /// context. It returns true when there is nothing to delete or once everything is marked,
        /// and false after a logged error.
        /// </summary>
        private bool ClearConceptTraining(int patientID)
        {
            try
            {
                ConceptTraining concept = Context.ConceptTrainings.Where(c => c.PatientID == patientID).FirstOrDefault();
                if (concept == null) return true;

                // Copied with ToList so that removing entities, which can change the navigation
                // collections during relationship fix-up, does not disturb the loops.
                var subItems = concept.concept_trainitems.ToList();
                foreach (ConceptTrainItem t in subItems)
                {
                    // The series type of each item comes from its exercise's machine, which
                    // decides which series collection to fetch and which set to remove from.
                    Enums.SeriesType st = SeriesTypeConversion.Convert(Context.exercises.Find(t.ExerciseID).machine.Series);
                    List<IFavSerie> favSeries;
                    var err = GetOrderedConceptItemSeriesList(t.ConceptTrainItemID, st, out favSeries);
                    // If the series lookup fails, that item's series are skipped and the item
                    // itself is still removed below.
                    if (err == ErrorCodeApp.NONE && favSeries != null)
                    {
                        // Only strength, cardio and mill series are removed in this switch; any
                        // other type removes nothing here.
                        switch (st)
                        {
                            case Enums.SeriesType.SERIES_STRENGTH:
                                foreach (IFavSerie s in favSeries)
                                {
                                    var serie = s as ConceptStrengthSerie;
                                    Context.ConceptStrengthSeries.Remove(serie);
                                }
                                break;
                            case Enums.SeriesType.SERIES_CARDIO:
                                foreach (IFavSerie s in favSeries)
                                {
                                    var serie = s as ConceptCardioSerie;
                                    Context.ConceptCardioSeries.Remove(serie);
                                }
                                break;
                            case Enums.SeriesType.SERIES_MILL:
                                foreach (IFavSerie s in favSeries)
                                {
                                    var serie = s as ConceptMillSerie;
                                    Context.ConceptMillSeries.Remove(serie);
                                }
                                break;
                        }
                    }
                }
                // Items are removed only after all of their series, so children are marked before
                // their parents.
                foreach (ConceptTrainItem c in subItems)
                {
                    Context.ConceptTrainItems.Remove(c);
                }

                // Motion items keep their series in their own collection, so they get a separate
                // pass with the same order: series first, then items.
                var motionSubItems = concept.concept_motiontrainitems.ToList();
                foreach (ConceptMotionTrainItem c in motionSubItems)
                {
                    var series = c.concept_motionserieses.ToList();
                    foreach (ConceptMotionSerie s in series)
                    {
                        Context.ConceptMotionSeries.Remove(s);
                    }
                }
                foreach (ConceptMotionTrainItem c in motionSubItems)
                {
                    Context.ConceptMotionTrainItems.Remove(c);
                }

                // The concept itself is removed last, after everything that belongs to it.
                Context.ConceptTrainings.Remove(concept);
                return true;
            }
            catch (EntityException e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }
        }
    }
}
