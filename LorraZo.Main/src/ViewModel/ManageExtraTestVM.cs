/*
 * Settings sheet for the list of extra test types. It opens its own unit of work, loads all extra
 * tests into child view models, and lets the user add new ones by name and unit or delete unused
 * ones. Both kinds of change go into the unit of work and the list at once, but reach the database
 * only when SaveManual commits them. _savePending tracks uncommitted changes and drives both the
 * save command and SavePending. After a successful save or a cancel the parent is told to close
 * the sheet, and Dispose releases the unit of work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;




namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageExtraTestVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        private SettingsViewModel _parent;

        /// <summary>
        /// Created here and owned by this view model; all inserts, deletes and the final commit go
        /// through this one instance, and Dispose releases it.
        /// </summary>
        protected UnitOfWork _UoW;

        private Boolean _savePending;

        private ObservableCollection<ExtraViewModel> _extraTests;

        //command properties
        private String _name;
        private String _unit;


        //commands
        private RelayCommand _addExtraCommand;
        private RelayCommand _saveExtraCommand;
        private RelayCommand _cancelExtraCommand;

        public ManageExtraTestVM(SettingsViewModel parent)
        {
            _parent = parent;

            _UoW = new UnitOfWork();

            _savePending = false;

            List<ExtraTest> extraTests = null;

            // A failing load is logged and IsVMOk is set to false, so the sheet is not used with
            // missing data.
            try
            {
                extraTests = _UoW.ExtraTests.GetAllExtraTests();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
            // GetAllExtraTests gives null on a failed load; an empty table gives an empty list.
            if (extraTests == null)
            {
                this.IsVMOk = false;
                this.LastVMError = ErrorCodeApp.EF_CONNECT_FAIL;
                return;
            }

            _extraTests = new ObservableCollection<ExtraViewModel>();
            if (extraTests != null)
            {
                ExtraViewModel entry;
                foreach (ExtraTest e in extraTests)
                {
                    entry = new ExtraViewModel(this, e);
                    if (entry != null)
                        _extraTests.Add(entry);
                }
            }

            // Both start empty, so the add command is disabled until the user enters a name and a
            // unit.
            _name = "";
            _unit = "";

            this.IsVMOk = true;
        }

        private void RegisterForMessages()
        {
            //void anymore
        }

        /// <summary>
        /// Called from Dispose; RegisterForMessages registers nothing, so re-registering restores
        /// no subscriptions.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }


        #region Workspaces (management)

        public ObservableCollection<ExtraViewModel> ExtraTests
        {
            get { return _extraTests; }
        }

        public String ExtraTestName
        {
            get { return _name; }
            set
            {
                if (value == _name)
                    return;

                _name = value;

                OnPropertyChanged("ExtraTestName");
            }
        }

        public String ExtraTestUnit
        {
            get { return _unit; }
            set
            {
                if (value == _unit)
                    return;

                _unit = value;

                OnPropertyChanged("ExtraTestUnit");
            }
        }

        public override string DisplayName
        {
            get { return Strings.Button_ExtraTests; }
        }


        #region LevelManagement
        public ICommand AddManualCommand
        {
            get
            {
                if (_addExtraCommand == null)
                {
                    // The can-execute check is CanAddManual, so the add button enables only when
                    // both fields are filled.
                    _addExtraCommand = new RelayCommand(
                        (param) => this.AddManual(),
                        (param) => this.CanAddManual);
                }
                return _addExtraCommand;
            }
        }

        public ICommand SaveManualCommand
        {
            get
            {
                if (_saveExtraCommand == null)
                {
                    _saveExtraCommand = new RelayCommand(
                        (param) => this.SaveManual(),
                        (param) => this.CanSaveManual);    // CanExecutedFunc
                }
                return _saveExtraCommand;
            }
        }

        public ICommand CancelManualCommand
        {
            get
            {
                if (_cancelExtraCommand == null)
                {
                    _cancelExtraCommand = new RelayCommand((param) => this.CancelManual());
                }
                return _cancelExtraCommand;
            }
        }


        private Boolean CanAddManual
        {
            get {
                // Null and the empty string both count as missing, while whitespace-only text such
                // as " " passes.
                return ((_name != null) && (_name != String.Empty) && (_unit != null) && (_unit != String.Empty));
            }
        }

        private void AddManual()
        {
            // Repeated here so that a direct call with empty fields also does nothing.
            if (_name == null || _name == String.Empty || _unit == null || _unit == String.Empty)
                return;

            // Duplicates are checked against the names in the list, which also holds unsaved
            // additions, so adding the same name twice before saving is refused as well.
            if (ExtraTestExists(_name) == true)
            {
                GeneralStatusViewModel status = new GeneralStatusViewModel(Strings.TitleStatus_AddExtraTest, _name + " " + Strings.Info_alreadyExists + ".");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                return;
            }

            try
            {
                ExtraTest newExtra = new ExtraTest() { Name = _name, Unit = _unit, InGym = 1, CanDelete = 1 };

                // Insert only stages the record in the unit of work; the new entry shows in the
                // list at once but is written to the database by SaveManual.
                _UoW.ExtraTests.Insert(newExtra);

                ExtraViewModel extraViewModel = new ExtraViewModel(this, newExtra);
                if (extraViewModel != null)
                    _extraTests.Add(extraViewModel);

                _savePending = true;

                // Cleared through the properties so the bound text boxes empty and the add command
                // disables again.
                ExtraTestName = "";
                ExtraTestUnit = "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        private Boolean CanSaveManual
        {
            get { return _savePending; }
        }
        
        private void SaveManual()
        {
            try
            {
                // If the controller reports that nothing was saved, the pending flag stays set and
                // the sheet stays open.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))    //save, return false if no save
                    return;

                _savePending = false;

                // The sheet is closed only after a successful save.
                _parent.OnLevel3SheetCancelled();   //same as cancel
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        private void CancelManual()
        {
            // Closing does not touch the unit of work or _savePending; staged adds and deletes
            // remain in the unit of work.
            _parent.OnLevel3SheetCancelled();
        }
        public void OnExtraDeleteRequest(ExtraViewModel item)
        {
            if (item == null) return;

            // Tests whose ID is still linked to other data are refused with a status dialog
            // instead of being deleted.
            if (_UoW.ExtraTests.ExtraTestIDInUse(item.ExtraTestID) == true)
            {
                GeneralStatusViewModel status = new GeneralStatusViewModel(Strings.Button_ExtraTests,
                                                 Strings.Info_CannotDeleteTest + Environment.NewLine + Strings.Info_DataLinked);
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                return;
            }

            try
            {
                // The record is deleted from the unit of work before the view model is removed, so
                // if the delete throws, the list keeps the entry.
                _UoW.ExtraTests.Delete(item.DBExtraTest);
                _extraTests.Remove(item);

                _savePending = true;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        #endregion LevelManagement

        #endregion Workspaces (management)

        #region Communication

        /// <summary>
        /// Lets other code mark the sheet as changed for edits made outside adding and deleting,
        /// which enables the save command.
        /// </summary>
        public void OnManualSavePending()
        {
            _savePending = true;
        }

        #endregion Communication

        #region helper functions

        public Boolean ExtraTestExists(String extraName)
        {
            if (_extraTests != null)
            {
                foreach (ExtraViewModel et in _extraTests)
                {
                    // Exact, case-sensitive comparison: "Grip" and "grip" count as different
                    // tests.
                    if (et.Name == extraName)
                        return true;
                }
            }

            return false;
        }

        #endregion helper functions

        #region ISettingsWorkspaceVM

        public bool SavePending
        {
            get { return _savePending; }
        }

        public void SaveSettingsSheet()
        {
            // Delegates to SaveManual, so saving from the settings frame also closes this sheet
            // when it succeeds.
            SaveManual();
        }

        #endregion ISettingsWorkspaceVM

        #region IViewModel

        public Boolean IsVMOk { get; set; }
        public ErrorCodeApp LastVMError { get; set; }   //no reinitialising is taken care of!

        #endregion IViewModel

        #region IDisposable Members

        private Boolean disposed;

        protected override void Dispose(Boolean disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Messages are unregistered first; then the unit of work is disposed and
                        // nulled, so a second pass does not touch it.
                        UnregisterMessages();

                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }
                    }

                    this.disposed = true;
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

        #endregion IDisposable Members
    }
}
