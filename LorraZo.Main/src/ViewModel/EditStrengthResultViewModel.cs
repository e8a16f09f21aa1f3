/*
 * Loads one stored strength test result through its own unit of work, shows its 1RM value and that
 * exercise's input limits in a dialog, and writes the edit back as a manual entry. Changing
 * OneRMResult marks a save as pending, and only that enables the save command. A successful save
 * sets IsResultChanged, sends the message that closes the dialog and disposes the unit of work.
 * Cancelling only sends the close message and leaves the result unsaved.
 */
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.UserControls;
using LorraZo.Model;
using LorraZo.StringResource;
using System;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// ViewModel to display a result control which is linked to a corresponding result from the database.
    /// And to display two buttons that will allow updating the result data back to the database inside a dialog box.  
    /// </summary>
    public class EditStrengthResultViewModel : ViewModelBase
    {
        /// <summary>
        /// Entity tracked by _UoW; OneRMResult edits it in place, so saving the unit of work is
        /// what stores the change.
        /// </summary>
        private StrengthtestResult _strengthResult;
        // This helps to see if save button should be enabled or not
        private bool _savePending;

        // Data access via Repository pattern
        private UnitOfWork _UoW;

        /// <summary>
        /// The ID must name a stored result, because its ExerciseID is read straight away to build
        /// the title and look up the limits.
        /// </summary>
        public EditStrengthResultViewModel(int strengthResultID)
        {
            _savePending = false;// Initial status

            _UoW = new UnitOfWork();
            _strengthResult = _UoW.StrengthtestResults.GetByPrimaryKey(strengthResultID);

            TestTitle = _UoW.Tests.GetStrengthTestDisplayName(_strengthResult.ExerciseID); // get the colour coded title
            TestQuantity = Strings.Quantity_1RM;
            TestUnit = Strings.Unit_Weight;

            // Limits come from the exercise's quantity; if none is found, precision, minimum,
            // maximum and step all stay at zero.
            MachineQuantity machineQuantity = GlobalData.ExerIDTestID_Quantity(_strengthResult.ExerciseID);
            if (machineQuantity != null)
            {
                OneRMPrec = machineQuantity.Prec;
                OneRMMin = machineQuantity.MinVal;
                OneRMMax = machineQuantity.MaxVal;
                OneRMStep = 1;// Always use 1 for Onerm step
            }

            IsResultChanged = false;
        }

        #region Properties

        public String TestTitle { get; set; }
        public String TestQuantity { get; set; }
        public String TestUnit { get; set; }
        public int OneRMPrec { get; set; }
        public int OneRMMin { get; set; }
        public int OneRMMax { get; set; }
        public int OneRMStep { get; set; }
        public int OneRMResult
        {
            get { return _strengthResult.OneRM; }
            set
            {
                // Writing back the value already stored is ignored, so entering the same 1RM of,
                // say, 80 again does not enable saving.
                if (value == _strengthResult.OneRM)
                    return;
                _strengthResult.OneRM = value;
                _savePending = true;// This helps to see if save button should be enabled or not
                base.OnPropertyChanged("OneRMResult");
            }
        }

        public bool IsResultChanged { get; set; }// This help us to know whether we can refresh the UI once the dialog box is cancelled and closed.
        public StrengthtestResult StrengthTestResult
        {
            get { return _strengthResult; }
        }

        #endregion

        #region Commands
        public ICommand DialogSaveCommand { get { return _dialogSaveCommand ?? (_dialogSaveCommand = new RelayCommand(param => DialogSave(), param => this.CanDialogSave)); } }
        private RelayCommand _dialogSaveCommand;

        public ICommand DialogCancelCommand { get { return _dialogCancelCommand ?? (_dialogCancelCommand = new RelayCommand(param => DialogCancel())); } }
        private RelayCommand _dialogCancelCommand;

        #endregion

        #region Command Implementations

        /// <summary>
        /// Save is enabled only after OneRMResult has really changed, and until a save succeeds.
        /// </summary>
        bool CanDialogSave { get { return _savePending; } }
        
        /// <summary>
        /// Try to save the result changes into database
        /// </summary>
        void DialogSave()
        {
            try
            {
                // The manual flag is set on the tracked entity before saving, so it is written in
                // the same save as the new 1RM.
                _strengthResult.Manual = 1;
                // If the save reports failure, nothing below runs: the dialog stays open and
                // saving stays enabled for another try.
                if (ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                {
                    IsResultChanged = true;
                    Messenger.NotifyColleagues("CLOSE_DIALOG_EDIT_STRENGTH_RESULT");
                    // Reset and make this false
                    _savePending = false;

                    // So that resources can be released
                    this.Dispose();
                }
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
            }
        }

        /// <summary>
        /// Close the current dialog box
        /// </summary>
        void DialogCancel()
        {
            Messenger.NotifyColleagues("CLOSE_DIALOG_EDIT_STRENGTH_RESULT");
        }

        #endregion // Command Implementations

        #region IDisposable
        private bool disposed;

        protected override void Dispose(bool disposing)
        {
            // The flag makes later Dispose calls do nothing once the first one has finished.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }
                    }

                    disposed = true;
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
                }
                finally
                {
                    // Runs even when releasing the unit of work throws, so the base class always
                    // gets its own Dispose call.
                    base.Dispose(disposing);
                }
            }
        }
        #endregion
    }
}
