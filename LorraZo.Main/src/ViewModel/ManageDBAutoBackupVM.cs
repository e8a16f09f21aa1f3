/*
 * Backs the settings sheet for automatic database backups. It creates its own UnitOfWork, and a
 * save hands that unit to ApplicationController.SaveUowAndInformUser. Only when that call reports
 * success is the pending flag cleared and the parent told, through OnLevel3SheetCancelled, to
 * close the level-3 sheet; Cancel makes the same call without saving. The settings container can
 * start the same save through SaveSettingsSheet and can read SavePending. Dispose unregisters from
 * the Messenger and disposes the unit of work, so the instance must not be used afterwards.
 */
using System;
using System.Windows;
using System.Windows.Input;

using LorraZo.DataAccess.Repositories;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageDBAutoBackupVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region Data

        /// <summary>
        /// Owning settings view model; both save and cancel end by calling back into it to close
        /// this sheet.
        /// </summary>
        SettingsViewModel _parent;

        /// <summary>
        /// Unit of work created for this sheet instance alone; a save commits whatever is pending
        /// in it, and Dispose releases it.
        /// </summary>
        protected UnitOfWork _UoW;

        bool _savePending;

        RelayCommand _saveDBAutoBackupCommand;
        RelayCommand _cancelDBAutoBackupCommand;

        #endregion Data

        #region Constructor

        public ManageDBAutoBackupVM(SettingsViewModel parent)
        {
            _parent = parent;
            _UoW = new UnitOfWork();
            _savePending = false;
            
            this.IsVMOk = true;
        }

        #endregion Constructor

        #region Messages
        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Unregister messages to self.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion Messages

        #region Display

        #region DisplayName

        public override string DisplayName
        {
            get
            {
                return StringResource.Strings.Button_DBAutoBackup;
            }
        }
        #endregion DisplayName

        #endregion Display

        #region Commands

        public ICommand SaveDBAutoBackupCommand
        {
            get
            {
                // Built lazily once; the can-execute delegate reads CanSaveDBAutoBackup, so the
                // save command is enabled only while _savePending is true.
                if (_saveDBAutoBackupCommand == null)
                    _saveDBAutoBackupCommand = new RelayCommand(param => this.SaveDBAutoBackup(), param => this.CanSaveDBAutoBackup);
                return _saveDBAutoBackupCommand;
            }
        }

        public ICommand CancelDBAutoBackupCommand
        {
            get
            {
                if (_cancelDBAutoBackupCommand == null)
                    _cancelDBAutoBackupCommand = new RelayCommand(param => this.CancelDBAutoBackup());
                return _cancelDBAutoBackupCommand;
            }
        }

        private bool CanSaveDBAutoBackup
        {
            get { return _savePending; }
        }

        #endregion Commands

        #region Command Execute

        void SaveDBAutoBackup()
        {
            try
            {
                // A false result means the save did not go through; returning here keeps the sheet
                // open and leaves the pending flag as it was, so the user can try again.
                bool bOk = ApplicationController.Instance.SaveUowAndInformUser(_UoW);

                if (!bOk)
                    return;

                //clear flags
                _savePending = false;

                // Reached only after a successful save; the sheet is closed through the same
                // parent callback that Cancel uses.
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the sheet stays open and a caller of
                // SaveSettingsSheet gets no error back.
                ErrorLogFile.LogException(ex);
            }
        }

        void CancelDBAutoBackup()
        {
            _parent.OnLevel3SheetCancelled();
        }

        #endregion Command Execute

        #region SettingsView interface

        public bool SavePending
        {
            get { return _savePending; }
        }

        public void SaveSettingsSheet()
        {
            this.SaveDBAutoBackup();
        }
        #endregion SettingsView interface

        #region VM Interface
        public bool IsVMOk
        {
            get;
            set;
        }

        public Model.ErrorCodeApp LastVMError
        {
            get;
            set;
        }

        /// <summary>
        /// Makes Dispose run its cleanup once; the flag is set inside the try, so if cleanup throws
        /// it stays false, while base.Dispose still runs from the finally block.
        /// </summary>
        private bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                try
                {
                    // Dispose managed resources.
                    if (disposing)
                    {
                        // Messages are unregistered before the unit of work is released; setting
                        // _UoW to null keeps a repeated call from disposing it twice.
                        this.UnregisterMessages();

                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }
                    }

                    // Call the appropriate methods to clean up 
                    // unmanaged resources here.
                    // If disposing is false, 
                    // only the following code is executed.

                    // Note disposing has been done.
                    disposed = true;

                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // don't do any work after this point because it could incorrectly set disposed to false!!!
                    base.Dispose(disposing);
                }
            }
        }
        #endregion
    }
}
