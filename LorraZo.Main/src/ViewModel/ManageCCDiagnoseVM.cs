/*
 * Settings sheet view model for the diagnose page. It holds its own UnitOfWork and offers Save and
 * Cancel commands to the view. Save commits that unit of work through ApplicationController and,
 * on success, clears the pending flag and returns control to the parent settings view model;
 * Cancel returns without committing. The parent can also query SavePending and trigger the same
 * save through the settings interface, and Dispose releases the unit of work.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

using LorraZo.Common;
using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;

using static LorraZo.Controller.Logger;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageCCDiagnoseVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region Fields

        /// <summary>
        /// Parent settings view model; both Save and Cancel end on its OnLevel3SheetCancelled.
        /// </summary>
        private SettingsViewModel _parent;

        /// <summary>
        /// Created per instance and disposed in Dispose; SaveCCDiagnose commits it.
        /// </summary>
        protected UnitOfWork _UoW;
        /// <summary>
        /// Starts false and is the CanExecute value of SaveCCDiagnoseCommand, so the save command
        /// is enabled only while it is true.
        /// </summary>
        private bool _savePending;

        private bool disposed;

        #endregion // Fields

        #region Constructors
        public ManageCCDiagnoseVM(SettingsViewModel parent)
        {
            _parent = parent;

            _UoW = new UnitOfWork();
            _savePending = false;

            IsVMOk = true;

        }   // constructor

        private void RegisterForMessages()
        {
        }    // RegisterForMessages()

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion // Constructors

        #region Presentation Properties

        public override string DisplayName
        {
            get
            {
                return Strings.Button_Diagnose;
            }
        }

        #endregion // Presentation Properties

        #region Commands

        ICommand _saveCCDiagnoseCommand;
        public ICommand SaveCCDiagnoseCommand
        {
            get
            {
                // Created on first read and reused for the life of the view model.
                if (_saveCCDiagnoseCommand == null)
                {
                    _saveCCDiagnoseCommand = new RelayCommand(
                        param => SaveCCDiagnose(),
                        param => this.CanSaveCCDiagnose);
                }
                return _saveCCDiagnoseCommand;
            }
        }

        ICommand _cancelCCDiagnoseCommand;
        public ICommand CancelCCDiagnoseCommand
        {
            get
            {
                if (_cancelCCDiagnoseCommand == null)
                {
                    _cancelCCDiagnoseCommand = new RelayCommand(
                        param => CancelCCDiagnose());
                }
                return _cancelCCDiagnoseCommand;
            }
        }

        #endregion // Commands

        #region Private Helpers

        private bool CanSaveCCDiagnose
        {
            get
            {
                return _savePending;
            }
        }

        private void SaveCCDiagnose()
        {
            try
            {
                // If SaveUowAndInformUser reports failure, the method returns early, keeping the
                // save pending and the sheet open; a thrown exception is logged with the same
                // result.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                {
                    return;
                }

                _savePending = false;

                // On success the sheet closes through the same parent call that Cancel uses.
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        private void CancelCCDiagnose()
        {
            _parent.OnLevel3SheetCancelled();
        }

        #endregion // Private Helpers

        #region ISettingsWorkspace Members

        public bool SavePending
        {
            get
            {
                return _savePending;
            }
        }

        public void SaveSettingsSheet()
        {
            // Saving through the settings interface takes the same path as the Save command.
            SaveCCDiagnose();
        }
        #endregion // ISettingsWorkspaceVM Members

        #region ViewModelBase Members
        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }

        #endregion // ViewModelBase Members

        #region IDisposable Members
        /// <summary>
        /// Runs only once, guarded by disposed; on explicit disposal it unregisters from Messenger
        /// and disposes the unit of work, and base.Dispose always runs in finally.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();

                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }

                    }

                    disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion // IDisposable Members
    }
}
