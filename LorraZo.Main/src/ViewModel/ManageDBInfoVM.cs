/*
 * Database information settings sheet that follows the same save-and-cancel pattern as the other
 * level-3 sheets. It owns a UnitOfWork, exposes Save and Cancel commands, and keeps a save-pending
 * flag that starts as false. Save commits the UnitOfWork through the application controller and,
 * if that succeeds, clears the flag and asks the parent to close the sheet. Cancel only asks the
 * parent to close the sheet. Dispose unregisters messages and then disposes the UnitOfWork.
 */
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using System;
using System.Windows.Input;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageDBInfoVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        private SettingsViewModel _parent;

        /// <summary>
        /// Owned by this sheet for its whole life: SaveDBInfo commits it and Dispose releases it.
        /// </summary>
        protected UnitOfWork _UoW;

        /// <summary>
        /// Read by CanSaveDBInfo and SavePending; cleared after a successful save.
        /// </summary>
        private bool _savePending;

        public ManageDBInfoVM(SettingsViewModel parent)
        {
            _parent = parent;

            _UoW = new UnitOfWork();

            _savePending = false;

            IsVMOk = true;
        }

        #region Message handling

        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            // Removes every messenger subscription held by this instance; Dispose calls it first.
            Messenger.Unregister(this);
        }

        /// <summary>
        /// In some cases its possible to unsubscribe to messages in order to eliminate cases where server
        /// and client is in an unpredictable state (this is the case in ProfileVM for example)
        /// </summary>
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
        #endregion

        #region Public interface

        /// <summary>
        /// Returns the string used for this ViewModels part of the Tabheader in workspace.
        /// </summary>
        public override string DisplayName
        {
            // Localised text used for this sheet's part of the workspace tab header.
            get { return Strings.Misc_Info; }
        }

        #endregion

        #region Commands (SaveDBInfoCommand, CancelDBInfoCommand)
        RelayCommand _saveDBInfoCommand;

        public ICommand SaveDBInfoCommand
        {
            get
            {
                // Built once on first access; the second lambda enables the command only while a
                // save is pending.
                if (_saveDBInfoCommand == null)
                    _saveDBInfoCommand = new RelayCommand(
                        param => SaveDBInfo(),
                        param => CanSaveDBInfo
                       );
                return _saveDBInfoCommand;
            }
        }

        RelayCommand _cancelDBInfoCommand;

        public ICommand CancelDBInfoCommand
        {
            get
            {
                if (_cancelDBInfoCommand == null)
                    _cancelDBInfoCommand = new RelayCommand(
                        param => CancelDBInfo()
                       );
                return _cancelDBInfoCommand;
            }
        }
        #endregion

        #region Commands (Save, Cancel, CanSave)

        private bool CanSaveDBInfo
        {
            get { return _savePending; }
        }

        /// <summary>
        /// Saves any changes to the database if there a change request is pending.
        /// </summary>
        private void SaveDBInfo()
        {
            try
            {
                // If SaveUowAndInformUser returns false, the pending flag and the open sheet are
                // left unchanged.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                { return; }

                _savePending = false;
                _parent.OnLevel3SheetCancelled();       //clear the settings sheet. dont ask user. data is saved already.
            }
            catch (Exception exc)
            {
                // An exception is only logged; the sheet stays open with the flag unchanged.
                ErrorLogFile.LogException(exc);
            }
        }

        /// <summary>
        /// Cancels any changes to the database if there a change request is pending.
        /// </summary>
        private void CancelDBInfo()
        {
            // Only asks the parent to close the sheet; the UnitOfWork is not reverted here.
            _parent.OnLevel3SheetCancelled();
        }

        #endregion

        #region ISettingsLevel3VM
        /// <summary>
        /// Indicates whether changes are pending for current sheet.
        /// Applies only to the level 3 sheets not Profile and System which passes directly to level 2 sheets.
        /// </summary>
        public bool SavePending
        {
            get { return _savePending; }
        }

        /// <summary>
        /// This should be refactored and commands should probably be located all in this interface.
        /// Can currently only be called when the sheet is visible
        /// </summary>
        public void SaveSettingsSheet()
        {
            // Runs the same path as the Save command but skips the CanSaveDBInfo check.
            SaveDBInfo();
        }
        #endregion

        #region ISettingsWorkspace
        public bool IsVMOk { get; set; }
        public ErrorCodeApp LastVMError { get; set; }
        #endregion

        #region Dispose new/remove

        bool disposed = false;

        /// <summary>
        /// Dispose data binding sources registered in this class and dispose 
        /// lower level ViewModels.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        #region Handle messages  (unregister, if any)
                        // Messages are unregistered before the UnitOfWork is released.
                        UnregisterMessages();
                        #endregion

                        #region Handle UoW (Dispose DbContext)
                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            // Set to null so a repeated Dispose does not touch the released
                            // UnitOfWork.
                            _UoW = null;
                        }
                        #endregion
                    }
                    this.disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);  // dispose should not ordinarly throw exceptions, so just log in error file
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
        #endregion
    }
}
