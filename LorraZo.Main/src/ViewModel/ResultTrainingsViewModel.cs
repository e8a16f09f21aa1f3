/*
 * Hosts a patient's training-results summary. The constructor checks the patient and indication
 * IDs, opens a unit of work and builds a SummaryTrainingsVM child that shares it, and it reports
 * any failure through IsVMOk and LastVMError instead of throwing. The page has no patient data of
 * its own to save, so its workspace members do nothing, and Dispose releases the unit of work and
 * the child.
 */
using System;
using LorraZo.StringResource;
using LorraZo.DataAccess.Repositories;
using LorraZo.Business;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.Common.HelperFunctions;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Summary of previous results (all database saved, current calculated and user edits)
    /// </summary>
    public class ResultTrainingsViewModel : ViewModelBase, IPatientWorkspaceViewModel
    {
        private SummaryTrainingsVM _summaryTrainings;

        /// <summary>
        /// Needed here to initialise child ViemModels
        /// </summary>
        private UnitOfWork _UoW;
        /// <summary>
        /// Reference to parent WS for private methods etc, only - no local properties
        /// </summary>
        private PatientDetailsViewModel _parent;

        
        /// <summary>
        /// Class constructor
        /// </summary>
        public ResultTrainingsViewModel(PatientDetailsViewModel parent, int patientID, int indicationID)
        {
            // IDs of zero or less are logged and stop construction with a specific error code;
            // _UoW and the child then stay null, which Dispose allows for.
            if (patientID <= 0)
            {
                Logger.ErrorLogFile.LogDate("ResultTrainingsViewModel(): patientID = " + patientID);
                IsVMOk = false;
                LastVMError = ErrorCodeApp.GEN_ERROR;
                return;
            }
            if (indicationID <= 0)
            {
                Logger.ErrorLogFile.LogDate("ResultTrainingsViewModel(): indicationID = " + indicationID);
                IsVMOk = false;
                LastVMError = ErrorCodeApp.NO_IND_SELECTED;
                return;
            }

            try
            {
                _parent = parent;

                // Passed to the child, so it stays open for this page's lifetime and is disposed
                // only in Dispose.
                _UoW = new UnitOfWork();     // Needed by ResTrainVM etc for a (Lazy) load of Indication in TrainSum, CrossSec etc

                // Sub Summary VMs
                _summaryTrainings = new SummaryTrainingsVM(this, _UoW, patientID, indicationID);
                // The child's status and error code are copied up so callers only need to check
                // this view model.
                if (_summaryTrainings.IsVMOk)
                {
                    IsVMOk = true;
                }
                else {
                    IsVMOk = false;
                    LastVMError = _summaryTrainings.LastVMError;
                    return;
                }
            }
            catch (Exception e)
            {
                // Any exception while building is logged and reported as VM_Initialisation_Fail.
                Logger.ErrorLogFile.LogException(e);
                IsVMOk = false;
                LastVMError = ErrorCodeApp.GEN_ERROR;
            }
        }


        /// <summary>
        /// Child ViewModel
        /// </summary>
        public SummaryTrainingsVM SummaryTrainings
        {
            get { return _summaryTrainings; }
        }



        #region IPatientWorkspaceViewModel


        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }


        public bool PatientSavePending
        {
            // Always false and ignores writes, so this sheet never reports a pending patient save.
            get { return false; }
            set
            {
                ;                       // No patient level save on summary sheet
            }
        }

        public bool IsValid
        {
            get { return true; }   // No required fields...
        }


        /// <summary>
        /// Saving / Closing / Moving the sheet.
        /// </summary>
        public void SaveSheet()
        {
            ;
        }


        public void OnMovingToSheet()
        {
            ;       // Nothing to do
        }
        #endregion




        protected override void Dispose(bool disposing)
        {
            // Disposes the unit of work and the child once on the managed path and clears both
            // references; disposed is set only when that cleanup succeeds, and base.Dispose always
            // runs.
            if(disposed == false)
            {
                try
                {
                    if(disposing) 
                    { 
                        if (_UoW != null) { _UoW.Dispose(); _UoW = null; } 

                        if(_summaryTrainings != null) _summaryTrainings.Dispose();
                        _summaryTrainings = null;
                    }
                    disposed = true;
                }
                catch(Exception e)
                {
                    Logger.ErrorLogFile.LogException(e);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        // ALWAYS needed
        private bool disposed = false;      // To detect redundant calls

    }   // ResTrainingsVM
}
