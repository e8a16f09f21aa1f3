/*
 * Represents one training session in a program view: its sequence number, state text, creation
 * date for ended sessions, and an optional result model. The session record is loaded once in the
 * constructor, and all display properties read from it. Cancelling a result is not done here but
 * requested from the owning program view model.
 */
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using System;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// June 11, 2014
    /// </summary>
    public class SessionResultVM : ViewModelBase, ISessionDetail
    {
        private Training _session;
        private TrainingProgramCreationViewModel _parent;
        private RelayCommand _cancelResultCommand;

        /// <summary>
        /// Constructor
        /// trainingID == -1 when there are no results
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="trainingID"></param>
        public SessionResultVM(TrainingProgramCreationViewModel parent, Int32 trainingID, Int32 patientID)
        {
            _parent = parent;
            using (var UoW = new UnitOfWork())
            {
                // Loaded even when trainingID is -1; the display properties read this record on
                // every access.
                _session = UoW.Trainings.GetByPrimaryKey(trainingID);
            }

            // A result model is built only for a positive ID, so SessionResult is null for -1 and
            // also for 0.
            SessionResult = (trainingID > 0) ? new ResultSingleTrainingViewModel(patientID, _session) : null;
        }

        public Int32 SeqNr
        {
            get { return _session.SeqNr; }
        }

        public String TrainingCreationDate 
        { 
            get
            {
                // The date is shown only for Finished or Cancelled sessions; any other state gives
                // an empty string.
                if (TrainingStateEnum == LorraZo.Model.Enums.ActivityState.Done || TrainingStateEnum == LorraZo.Model.Enums.ActivityState.Started)
				{
                    return Business.ConvertToDisplay.GetDateFormattedString(_session.CreationDate);
				}
                else
                    return "";
            }
        }

        public String TrainingState 
        { 
            get
            {
                // Converted on each read, so the text follows the stored state ID.
                LorraZo.Model.Enums.ActivityState actState = LorraZo.Model.ActivityState.Convert(_session.ActivityStateID);
                return Business.StringLibrary.GetTrainingActivityState(actState);
            }
        }

        public LorraZo.Model.Enums.ActivityState TrainingStateEnum
        {
            get { return LorraZo.Model.ActivityState.Convert(_session.ActivityStateID); }
        }

        public ResultSingleTrainingViewModel SessionResult { get; private set; }

        public ICommand CancelResultCommand
        {
            get
            {
                if (_cancelResultCommand == null)
                    _cancelResultCommand = new RelayCommand(param => CancelResult());
                return _cancelResultCommand;
            }
        }

        private void CancelResult()
        {
            // Only forwards the request; the parent decides what happens to the result.
            _parent.OnResultCancelRequest();
        }


        private bool disposed;
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    // There is nothing of its own to release; the result model is not disposed
                    // here.
                    disposed = true;
                }
                catch (Exception exc)
                {
                    ErrorLogFile.LogException(exc);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
    }
}
