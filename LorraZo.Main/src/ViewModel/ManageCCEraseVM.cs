/*
 * Runs a level-3 settings sheet titled with the format-card label, which saves or abandons the
 * pending data work held in one UnitOfWork. The UnitOfWork is created with the view model and
 * disposed with it. Saving goes through ApplicationController, which also informs the user. Both a
 * successful save and a cancel close the sheet through the parent SettingsViewModel's
 * OnLevel3SheetCancelled. The save command is enabled only while the pending flag is true, and
 * SaveSettingsSheet calls the same save directly.
 */
using System;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using System.Windows.Input;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageCCEraseVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region member

        private SettingsViewModel _parent;
        /// <summary>
        /// Owned by this view model: created in the constructor, disposed and set to null in
        /// Dispose; visible to derived classes.
        /// </summary>
        protected UnitOfWork _UoW;

        /// <summary>
        /// Backs both SavePending and CanSaveCCErase; a successful save clears it.
        /// </summary>
        private bool _savePending;

        private RelayCommand _saveCCEraseCommand;
        private RelayCommand _cancelCCEraseCommand;

        private bool disposed;

        #endregion member

        #region constructor

        /// <summary>
        /// the parent of this view model. It is set here.
        /// </summary>
        public ManageCCEraseVM(SettingsViewModel parent)
        {
            _parent = parent;
            _UoW = new UnitOfWork();
            _savePending = false;
            // IsVMOk starts as true, and nothing in this class sets it to false.
            IsVMOk = true;  // here, always Ok
        }

        #endregion constructor

        #region messaging

        /// <summary>
        /// Register to appropriate Messages   
        /// </summary>
        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// unregister msg
        /// </summary>
        public void UnregisterMessages()
        {
            // Removes every messenger registration of this instance; Dispose calls it too.
            Messenger.Unregister(this);
        }

        /// <summary>
        /// Re-register for the same messages as in constructor
        /// </summary>
        public void ReregisterForMessages()
        {
            // Delegates to RegisterForMessages.
            RegisterForMessages();
        }

        #endregion messaging

        #region IWorkspace

        /// <summary>
        /// Gets the name of the ViewModel, which is displayed
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Strings.Button_FormatCard;
            }
        }
        #endregion
        #region commands

        /// <summary>
        /// Gets the SaveCCErase command
        /// </summary>
        public ICommand SaveCCEraseCommand
        {
            get
            {
                if (_saveCCEraseCommand == null)
                {
                    // The can-execute check reads the pending flag, so the save button follows it.
                    _saveCCEraseCommand = new RelayCommand(
                       param => this.SaveCCErase(),
                       param => this.CanSaveCCErase);
                }

                return _saveCCEraseCommand;
            }
        }

        /// <summary>
        /// Cancel the Edit of the system settings
        /// </summary>
        public ICommand CancelCCEraseCommand
        {
            get
            {
                if (_cancelCCEraseCommand == null)
                {
                    _cancelCCEraseCommand = new RelayCommand(
                       param => this.CancelCCErase());
                }

                return _cancelCCEraseCommand;
            }
        }

        /// <summary>
        /// shows whether it is allowed to call this command
        /// This depends on SavePending
        /// </summary>
        private bool CanSaveCCErase
        {
            get
            {
                return _savePending;
            }
        }

        /// <summary>
        /// Save the pending changes and close the sheet
        /// </summary>
        private void SaveCCErase()
        {
            try
            {
                // If saving fails, the method returns with the pending flag unchanged and the
                // sheet still open, so the user can retry or cancel.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                {
                    return;
                }
                _savePending = false;
                // After a successful save the sheet is closed through the same callback that
                // Cancel uses.
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception exc)
            {
                // Any exception is logged and not rethrown, so the caller gets no failure signal.
                ErrorLogFile.LogException(exc);
            }
        }

        /// <summary>
        /// Cancel saving and close the edit page
        /// </summary>
        private void CancelCCErase()
        {
            // Closes without saving; unsaved work stays in _UoW until it is disposed.
            _parent.OnLevel3SheetCancelled();
        }
        #endregion commands

        #region properties

        /// <summary>
        /// Gets a value indicating whether there are unsaved data
        /// </summary>
        public bool SavePending
        {
            get
            {
                return _savePending;
            }
        }

        /// <summary>
        /// Save the settings on a SettingsWorkspace-ViewModel
        /// </summary>
        public void SaveSettingsSheet()
        {
            // Calls SaveCCErase without checking CanSaveCCErase, so the save runs even when
            // nothing is pending.
            SaveCCErase();
        }

        /// <summary>
        /// Indicates whether or not data are valid for the current workflow
        /// </summary>
        public bool IsVMOk
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether or not the LastVMError property is set to an error code
        /// </summary>
        public LorraZo.Model.ErrorCodeApp LastVMError
        {
            // Holds an error code for the workflow; nothing in this class assigns it.
            get;
            set;
        }

        #endregion properties

        #region destructor

        /// <summary>
        /// Disposing of resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The body runs only once: on explicit disposal it unregisters from messages and
            // disposes the UnitOfWork, any exception is logged, and base.Dispose is always called.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // deregister
                        UnregisterMessages();
                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }
                    }
                    // Note disposing has been done.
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

        #endregion destructor
    }
}
