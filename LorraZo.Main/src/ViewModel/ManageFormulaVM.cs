/*
 * Backs the formula settings sheet, a level 3 page inside the settings workspace. It owns one
 * UnitOfWork for its whole lifetime. Saving hands that unit to the application controller, which
 * stores it and informs the user; on success the parent settings view model is told to close the
 * sheet. Cancelling closes the sheet through the same parent call without saving. The pending-save
 * flag decides whether the save command can run, and SavePending reports it to the settings host.
 */
using System;
using System.Windows.Input;

using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using LorraZo.Main.View;
using LorraZo.Report;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageFormulaVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region DataMembers
        SettingsViewModel _parent;
        /// <summary>
        /// Created in the constructor and released in Dispose; SaveFormula relies on it still being
        /// set.
        /// </summary>
        protected UnitOfWork _UoW;
        /// <summary>
        /// Reset to false on construction and after a successful save; the save command is enabled
        /// only while it is true.
        /// </summary>
        bool _savePending;
        private RelayCommand _saveFormulaCommand;
        private RelayCommand _cancelFormulaCommand;
        bool disposed;
        #endregion // DataMembers
        #region Construction
        public ManageFormulaVM(SettingsViewModel parent)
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
        #endregion // Construction
        #region Public Interface
		public override string DisplayName
		{
			get { return Strings.Button_Formula; }
		}
        #region SaveFormulaCommand
        public ICommand SaveFormulaCommand
        {
            get
            {
                // Created on first access and then reused, so every binding shares one instance
                // whose enabled state follows CanSaveFormula.
                if (_saveFormulaCommand == null)
                    _saveFormulaCommand = new RelayCommand(param => this.SaveFormula(),
                                                          param => this.CanSaveFormula);

                return _saveFormulaCommand;
            }
        }
        #endregion // SaveFormulaCommand
        #region CancelFormulaCommand
        public ICommand CancelFormulaCommand
        {
            get
            {
                if (_cancelFormulaCommand == null)
                    _cancelFormulaCommand = new RelayCommand(param => this.CancelFormula());

                return _cancelFormulaCommand;
            }
        }
        #endregion // CancelFormulaCommand
        bool CanSaveFormula { get { return _savePending; } }
        #endregion // Public Interface
        #region Private
        private void SaveFormula()
        {
            try
            {
                // On a failed save the method returns with the flag still set and the sheet still
                // open, so the user can try again.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                {
                    return; // Save NOT OK
                }
                _savePending = false;
                _parent.OnLevel3SheetCancelled(); // Close Sheet
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the sheet stays open.
                ErrorLogFile.LogException(ex);
            }
        }
        private void CancelFormula()
        {
            _parent.OnLevel3SheetCancelled();
        }

        public bool SavePending { get { return _savePending; } }

        /// <summary>
        /// Lets the settings host save through the same path as the command, which includes closing
        /// the sheet on success.
        /// </summary>
        public void SaveSettingsSheet()
        {
            SaveFormula();
        }
        #endregion // Private
        #region Properties
        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }
        #endregion // Properties
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing. base.Dispose runs in finally even
            // when unregistering or disposing the UnitOfWork throws; in that case the exception is
            // logged and disposed stays false.
            if (!disposed)
            {
                try
                {
                    //--- Managed Resources
                    if (disposing)
                    {
                        //--- UNREGISTER MESSAGE HANDLERS
                        this.UnregisterMessages();
                        //--- DISPOSE MANAGED OBJECTS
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
        #endregion // Dispose
    }
}
