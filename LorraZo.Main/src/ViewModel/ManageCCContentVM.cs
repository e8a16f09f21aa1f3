/*
 * Level-3 settings sheet of the chip card group for the card content, built like its sibling card
 * sheets (readers, format, diagnose): it owns one UnitOfWork for pending data work, a save command
 * that is enabled only while something is pending and commits that unit of work through
 * ApplicationController, and a cancel command. A successful save and a cancel both close the sheet
 * through the parent SettingsViewModel's OnLevel3SheetCancelled. The sheet itself keeps no edits
 * yet, so nothing sets the pending flag.
 */
using System;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageCCContentVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region Fields

        /// <summary>
        /// Parent settings view model; both Save and Cancel end on its OnLevel3SheetCancelled.
        /// </summary>
        private SettingsViewModel _parent;

        /// <summary>
        /// Created with the view model and disposed with it; SaveCCContent commits it.
        /// </summary>
        protected UnitOfWork _UoW;

        /// <summary>
        /// Backs SavePending and the save command's CanExecute; a successful save clears it.
        /// </summary>
        private bool _savePending;

        private RelayCommand _saveCCContentCommand;
        private RelayCommand _cancelCCContentCommand;

        private bool disposed;

        #endregion // Fields

        #region Constructor

        public ManageCCContentVM(SettingsViewModel parent)
        {
            _parent = parent;
            _UoW = new UnitOfWork();
            _savePending = false;
            IsVMOk = true;
        }

        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion // Constructor

        #region Presentation Properties

        public override string DisplayName
        {
            get { return Strings.Button_ReadCard; }
        }

        #endregion // Presentation Properties

        #region Commands

        public ICommand SaveCCContentCommand
        {
            get
            {
                return _saveCCContentCommand ?? (_saveCCContentCommand = new RelayCommand(param => this.SaveCCContent(),
                                                                                          param => this.CanSaveCCContent));
            }
        }

        public ICommand CancelCCContentCommand
        {
            get
            {
                return _cancelCCContentCommand ?? (_cancelCCContentCommand = new RelayCommand(param => this.CancelCCContent()));
            }
        }

        private bool CanSaveCCContent
        {
            get { return _savePending; }
        }

        /// <summary>
        /// On a failed commit the user has been told, the flag stays set and the sheet stays open.
        /// </summary>
        private void SaveCCContent()
        {
            try
            {
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                    return;

                _savePending = false;
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        private void CancelCCContent()
        {
            _parent.OnLevel3SheetCancelled();
        }

        #endregion // Commands

        #region ISettingsWorkspaceVM

        public bool SavePending
        {
            get { return _savePending; }
        }

        public void SaveSettingsSheet()
        {
            SaveCCContent();
        }

        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }

        #endregion // ISettingsWorkspaceVM

        #region IDisposable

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

        #endregion // IDisposable
    }
}
