/*
 * Settings sheet that edits the list of physios through one long-lived UnitOfWork. Additions,
 * deletions and changes reported by the items are tracked in that unit of work and only reach the
 * database when SavePhysio runs. A single _savePending flag enables the save command; AddPhysio,
 * OnPhysioDeleteRequest and OnPhysioSavePending raise it, and only a successful save clears it.
 * Deleting a physio still referenced by indications needs the user's confirmation, and its ID is
 * queued so those references are stripped during the save. Both saving and cancelling hand control
 * back to the parent through OnLevel3SheetCancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Repositories;
using System.Collections.ObjectModel;
using LorraZo.Common.HelperFunctions;
using LorraZo.StringResource;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using static LorraZo.Model.DialogEnums;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Settings sheet to manage the physios.
    /// </summary>
    public class ManagePhysioVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM, IContainerPhysio
    {
        //####################################################################################################

        #region FIELDS

        /// <summary>
        /// Parent view model.
        /// </summary>
        private SettingsViewModel _parent;

        /// <summary>
        /// Unit of work.
        /// </summary>
        protected UnitOfWork _UoW;

        /// <summary>
        /// save pending flag
        /// </summary>
        private bool _savePending;

        /// <summary>
        /// Physio items.
        /// </summary>
        private ObservableCollection<PhysioViewModel> _physios;

        /// <summary>
        /// Name of the physio to add.
        /// </summary>
        private string _physioName;

        /// <summary>
        /// IDs of deleted physios that are in use by indications.
        /// </summary>
        private List<int> _deletePhysioIDs;

        /// <summary>
        /// Add physio command.
        /// </summary>
        private RelayCommand _addPhysioCommand;

        /// <summary>
        /// Save physio command.
        /// </summary>
        private RelayCommand _savePhysioCommand;

        /// <summary>
        /// Cancel physio command.
        /// </summary>
        private RelayCommand _cancelPhysioCommand;

        /// <summary>
        /// Testing command.
        /// </summary>
        private RelayCommand _testingDBStuffCommand;

        /// <summary>
        /// Disposing.
        /// </summary>
        private bool disposed;

        #endregion



        #region CONSTRUCTORS, INITIALISATION, DISPOSING

        //##################################################################
        public ManagePhysioVM(SettingsViewModel parent)
        {
            // parent view model
            _parent = parent;

            // instance of unit of work
            _UoW = new UnitOfWork();

            // save pending flags
            _savePending = false;

            // initialise the physio data
            List<Physio> physioList = null;
            // A repository error code marks the view model as not OK and returns before _physios
            // is created, so Physios stays null. An exception is only logged: construction goes
            // on, and if physioList is still null the list starts empty.
            try
            {
                // populate list of physio objects
                var errorCodeApp = _UoW.Physios.GetPhysios(out physioList);
                if (errorCodeApp != ErrorCodeApp.NONE)
                {
                    IsVMOk = false;
                    LastVMError = errorCodeApp;
                    return;
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }



            // instanciate the collection of data
            _physios = new ObservableCollection<PhysioViewModel>();

            // A null load result gives an empty collection instead of a null one, so the add and
            // delete paths can use _physios.
            if (physioList != null)
            {
                foreach (var item in physioList)
                {
                    PhysioViewModel physioVM = new PhysioViewModel(this, item);
                    if (physioVM != null)
                    {
                        _physios.Add(physioVM);
                    }
                }
            }

            // clear add items
            _physioName = "";
            // A null list means no physio that is in use by indications has been deleted yet;
            // OnPhysioDeleteRequest creates the list on the first such deletion.
            _deletePhysioIDs = null;

            // external status
            IsVMOk = true;

        }


        //####################################################################
        private void RegisterForMessages()
        {
        }




        //####################################################################
        /// <summary>
        /// Unregisters from all messages.
        /// </summary>
        public void UnregisterMessages()
        {
            // Removes every messenger registration of this instance; Dispose calls this as well.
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
        /// obserable collection that contains the physios in the database.
        /// </summary>
        public ObservableCollection<PhysioViewModel> Physios
        {
            get { return _physios; }
        }

        /// <summary>
        /// Name of the physio to add.
        /// </summary>
        public string PhysioName
        {
            get { return _physioName; }
            set
            {
                // Skipping equal values avoids raising PropertyChanged when the text did not
                // change.
                if (value == _physioName) return;
                _physioName = value;
                OnPropertyChanged(nameof(PhysioName));
            }
        }

        #endregion



        //####################################################################################################

        #region COMMAND: SETTING

        /// <summary>
        /// Display name of the sheet.
        /// </summary>
        public override string DisplayName
        {
            get { return Strings.Label_Physios; }
        }


        #endregion


        //####################################################################################################

        #region COMMAND: PHYSIO

        /// <summary>
        /// Save physio command.
        /// </summary>
        public ICommand SavePhysioCommand
        {
            // Each command is created on first access and then cached. The save command is enabled
            // only while _savePending is true.
            get { return _savePhysioCommand ?? (_savePhysioCommand = new RelayCommand(param => this.SavePhysio(),
                                                                                      param => this.CanSavePhysio));}
        }


        /// <summary>
        /// Cancel physio command.
        /// </summary>
        public ICommand CancelPhysioCommand
        {
            get { return _cancelPhysioCommand ?? (_cancelPhysioCommand = new RelayCommand(param => this.CancelPhysio()));}
        }


        /// <summary>
        /// Add physio command.
        /// </summary>
        public ICommand AddPhysioCommand
        {
            get { return _addPhysioCommand ?? (_addPhysioCommand = new RelayCommand(param => this.AddPhysio(), 
                                                                                    param => this.CanAddPhysio)); }
        }


        //########################################################
        private bool CanSavePhysio
        {
            get { return _savePending; }
        }

        /// <summary>
        /// Order matters here. Indication references to deleted physios are stripped first, then
        /// the whole unit of work is saved in one go. Only a successful save clears the pending
        /// flag and closes the sheet.
        /// </summary>
        private void SavePhysio()
        {
            try
            {
                _UoW.Indications.DeletePhysioIDsFromIndications(_deletePhysioIDs);

                ErrorLogFile.LogRaw(Environment.NewLine + "BEFORE SAVE");
                _UoW.Physios.TrackedObjectsState();

                bool successfulSave = ApplicationController.Instance.SaveUowAndInformUser(_UoW);
                // On failure the method returns with _savePending still true and the sheet still
                // open, so the user can try saving again or cancel.
                if (!successfulSave)
                    return;

                ErrorLogFile.LogRaw(Environment.NewLine + "AFTER SAVE");
                _UoW.Physios.TrackedObjectsState();

                // GlobalData's physio data is invalidated only after a successful save, never for
                // changes that are still unsaved.
                GlobalData.InvalidatePhysios();
                _savePending = false;

                // OnLevel3SheetCancelled is used both here and by cancel to leave the sheet.
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        private void CancelPhysio()
        {
            // Cancel only closes the sheet. Pending inserts and deletes stay in this unit of work
            // and are never written by this path.
            _parent.OnLevel3SheetCancelled();
        }



        //########################################################
        private bool CanAddPhysio
        {
            get
            {
                // Only null or empty text disables adding; a name made only of spaces is accepted.
                if (_physioName == null || _physioName == string.Empty)
                    return false;
                return true;
            }
        }

        private void AddPhysio()
        {
            if (_physioName == null || _physioName == string.Empty)
                return;

            // The duplicate check compares against the names currently in the list using exact,
            // case-sensitive equality, so "ab" and "AB" can both be added.
            if (PhysioExists(_physioName))
            {
                GeneralStatusViewModel status = new GeneralStatusViewModel(Strings.TitleStatus_AddPhysio,
                                                String.Concat(_physioName, " ", Strings.Info_alreadyExists, "."));
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                return;
            }

            try
            {
                // The new physio is only inserted into the unit of work here; it reaches the
                // database on the next successful SavePhysio.
                var newPhysio = new Physio { Name = _physioName};

                _UoW.Physios.Insert(newPhysio);
                PhysioViewModel physioVM = new PhysioViewModel(this, newPhysio);
                if (physioVM != null)
                {
                    _physios.Add(physioVM);
                }
                _savePending = true;

                // Setting the value through the property raises PropertyChanged, which clears the
                // bound input and disables the add command again.
                PhysioName = "";
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }



        //####################################################################################################

        #region COMMAND: PHYSIO ITEM

        /// <summary>
        /// Item is about to be deleted. Check if part of a saved indication. If it is,
        /// ask the user if he wants to continue as it will remove it from all the saved data.
        /// If the item is not in use or the user confirms, it is marked for deletion
        /// and removed from the list of existing items.
        /// </summary>
        /// <param name="item">PhysioViewModel object.</param>
        public void OnPhysioDeleteRequest(PhysioViewModel item)
        {
            // A null item is ignored without touching the unit of work or the pending flag.
            if (item == null)
                return;

            // Only physios referenced by indications need confirmation; physios with no references
            // are deleted without asking.
            if (_UoW.Indications.PhysioIDInUse(item.PhysioID))
            {
                var fullStatus = new DialogQuestion(DialogQuestionType.DELETE_PHYSIO, Strings.Misc_Yes, Strings.Misc_No);
                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", fullStatus);
                // Result is read straight after NotifyColleagues returns, so this relies on the
                // dialog handler filling it in before it returns. Any answer other than yes leaves
                // the physio untouched.
                if (fullStatus.Result != DialogQuestionResult.BUTTON1)
                    return;

                // remember the ID so it is removed from the indications on saving.
                if (_deletePhysioIDs == null)
                    _deletePhysioIDs = new List<int>();

                // The ID is kept so that SavePhysio strips it from the indications before the
                // delete is written.
                _deletePhysioIDs.Add(item.PhysioID);
            }

            try
            {
                // The delete is only tracked by the unit of work. The list item is removed at
                // once, so PhysioExists no longer sees the name and the same name can be added
                // again.
                _UoW.Physios.Delete(item.DBPhysio);
                _physios.Remove(item);
                _savePending = true;

            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }


        /// <summary>
        /// Informs us saving is required (called from the individual physio item).
        /// </summary>
        public void OnPhysioSavePending()
        {
            // This only sets the flag, and the save command's CanExecute reads it from there.
            _savePending = true;
        }


        /// <summary>
        /// Checks if a phyio with the specified name exists.
        /// </summary>
        /// <param name="name">PhysioName</param>
        /// <returns>True if a physio with this name exists.</returns>
        public bool PhysioExists(string name)
        {
            if (_physios != null)
            {
                foreach (var item in _physios)
                {
                    // Names are compared with case-sensitive string equality; if _physios is null,
                    // as after a failed load, the result is false.
                    if (item.Name == name)
                        return true;
                }
            }
            return false;
        }

        #endregion



        #region COMMAND: METHODS

        //########################################################
        /// <summary>
        /// True if changes are waiting to be saved.
        /// </summary>
        public bool SavePending { get { return _savePending; } }

        /// <summary>
        /// Saves the settings sheet.
        /// </summary>
        public void SaveSettingsSheet()
        {
            // This uses the same path as the save command, so a successful save here also closes
            // the sheet through the parent.
            SavePhysio();
        }

        #endregion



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

        #region COMMAND: REST

        /// <summary>
        /// Testing command: logs the state of the tracked objects.
        /// </summary>
        public ICommand TestingDBStuffCommand
        {
            get { return _testingDBStuffCommand ?? (_testingDBStuffCommand = new RelayCommand(param => this.TestingDBStuff())); }
        }

        private void TestingDBStuff()
        {
            // Queries TrackedObjectsState on the physio repository and changes nothing in this
            // view model.
            _UoW.Physios.TrackedObjectsState();
        }

        #endregion



        //####################################################################################################

        #region DISPOSING

        protected override void Dispose(bool disposing)
        {
            // Unsaved changes held in _UoW are not written here; the unit of work is disposed and
            // the field cleared so later code cannot reuse it.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // clean up managed ressources...
                        //Deregister for messages
                        UnregisterMessages();

                        // the database wrapper...
                        if (_UoW != null) { _UoW.Dispose(); _UoW = null; }
                    }

                    // clean up unmanaged ressources...
                    disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // call clean up of base class
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
    }
}
