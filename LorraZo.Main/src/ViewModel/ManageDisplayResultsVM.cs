/*
 * Settings sheet for the displayed results: one MotionOptionViewModel per UserSettingMotionOption
 * row, each with a flag for showing that motion quantity in test results and one for training
 * results. The rows are loaded through one long-lived UnitOfWork, the items write their changes
 * straight into the tracked rows and call OnMotionOptionSavePending, and nothing reaches the
 * database until SaveDisplayResults commits the unit of work. Both saving and cancelling hand
 * control back to the parent through OnLevel3SheetCancelled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Settings sheet to choose which motion results are displayed in tests and trainings.
    /// </summary>
    public class ManageDisplayResultsVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        //####################################################################################################

        #region FIELDS

        /// <summary>
        /// Parent view model.
        /// </summary>
        private SettingsViewModel _parent;

        /// <summary>
        /// Unit of work; it tracks the motion option rows the items change.
        /// </summary>
        protected UnitOfWork _UoW;

        /// <summary>
        /// Save pending flag.
        /// </summary>
        private bool _savePending;

        /// <summary>
        /// Motion option items.
        /// </summary>
        private ObservableCollection<MotionOptionViewModel> _motionOptions;

        private RelayCommand _saveDisplayResultsCommand;
        private RelayCommand _cancelDisplayResultsCommand;

        /// <summary>
        /// Disposing.
        /// </summary>
        private bool disposed;

        #endregion



        #region CONSTRUCTORS, INITIALISATION, DISPOSING

        //##################################################################
        public ManageDisplayResultsVM(SettingsViewModel parent)
        {
            _parent = parent;
            _UoW = new UnitOfWork();
            _savePending = false;
            _motionOptions = new ObservableCollection<MotionOptionViewModel>();

            // GetAllMotionOptions returns null when the query failed, and an empty list when the
            // table has no rows; only the failure marks the view model as not OK, so the parent
            // shows the error instead of the sheet.
            List<UserSettingMotionOption> options = null;
            try
            {
                options = _UoW.UserSettings.GetAllMotionOptions();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            if (options == null)
            {
                IsVMOk = false;
                LastVMError = ErrorCodeApp.EF_CONNECT_FAIL;
                return;
            }

            foreach (var option in options)
            {
                _motionOptions.Add(new MotionOptionViewModel(this, option));
            }

            IsVMOk = true;
        }


        //####################################################################
        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Unregisters from all messages.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        /// <summary>
        /// Registers for messages again.
        /// </summary>
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
        #endregion


        //####################################################################################################

        #region PROPERTIES

        /// <summary>
        /// Display name of the sheet.
        /// </summary>
        public override string DisplayName
        {
            get { return Strings.Button_DisplayedResults; }
        }

        /// <summary>
        /// The motion options in the order the database returns them.
        /// </summary>
        public ObservableCollection<MotionOptionViewModel> MotionOptions
        {
            get { return _motionOptions; }
        }

        #endregion


        //####################################################################################################

        #region COMMANDS

        /// <summary>
        /// Save command; enabled only while a change is pending.
        /// </summary>
        public ICommand SaveDisplayResultsCommand
        {
            get
            {
                return _saveDisplayResultsCommand ?? (_saveDisplayResultsCommand = new RelayCommand(param => this.SaveDisplayResults(),
                                                                                                    param => this.CanSaveDisplayResults));
            }
        }

        /// <summary>
        /// Cancel command.
        /// </summary>
        public ICommand CancelDisplayResultsCommand
        {
            get
            {
                return _cancelDisplayResultsCommand ?? (_cancelDisplayResultsCommand = new RelayCommand(param => this.CancelDisplayResults()));
            }
        }

        private bool CanSaveDisplayResults
        {
            get { return _savePending; }
        }

        /// <summary>
        /// Commits the changed rows. Only a successful save clears the pending flag and closes the
        /// sheet; on failure the user has been told and the sheet stays open.
        /// </summary>
        private void SaveDisplayResults()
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

        /// <summary>
        /// Closes the sheet; the changed rows stay in this unit of work and are never written.
        /// </summary>
        private void CancelDisplayResults()
        {
            _parent.OnLevel3SheetCancelled();
        }

        /// <summary>
        /// Informs us saving is required (called from the individual motion option item).
        /// </summary>
        public void OnMotionOptionSavePending()
        {
            _savePending = true;
        }

        #endregion


        //####################################################################################################

        #region ISettingsWorkspaceVM

        /// <summary>
        /// True if changes are waiting to be saved.
        /// </summary>
        public bool SavePending { get { return _savePending; } }

        /// <summary>
        /// Saves the settings sheet, the same path as the save command.
        /// </summary>
        public void SaveSettingsSheet()
        {
            SaveDisplayResults();
        }

        /// <summary>
        /// Status of the view model.
        /// </summary>
        public bool IsVMOk { get; set; }

        /// <summary>
        /// Last error of the view model.
        /// </summary>
        public ErrorCodeApp LastVMError { get; set; }

        #endregion


        //####################################################################################################

        #region DISPOSING

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();

                        if (_motionOptions != null)
                        {
                            foreach (var item in _motionOptions)
                                item.Dispose();
                            _motionOptions.Clear();
                        }

                        if (_UoW != null) { _UoW.Dispose(); _UoW = null; }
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

        #endregion
    }
}
