/*
 * Lets staff add and delete injury types through one unit of work that stays open from
 * construction until disposal. The constructor loads all injuries into an observable collection of
 * InjuryViewModel items. Each item gets this object as its container, so it can report edits and
 * ask to be deleted. Adds and deletes are staged in the unit of work and shown in the collection
 * at once, and _savePending enables the save command. SaveInjury commits the unit of work, marks
 * the shared injury data stale and closes the sheet.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using LorraZo.Model;
using LorraZo.Controller;
using LorraZo.DataAccess;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageInjuryVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM, IContainerInjury
    {
        #region Fields
        SettingsViewModel _parent = null;
        /// <summary>
        /// Shared by loading, adding, deleting and saving, so staged inserts and deletes stay in
        /// this one context until SaveInjury commits them or Dispose releases it.
        /// </summary>
        protected UnitOfWork _UoW;


        //Save
        bool _savePending = false;


        //INJURIES
        ObservableCollection<InjuryViewModel> _injuries = null;


        //CREATE NEW
        string _injuryName = null;

        // commands
        RelayCommand _addInjuryCommand = null;
        RelayCommand _saveInjuryCommand = null;
        RelayCommand _cancelInjuryCommand = null;
        #endregion Fields

        public ManageInjuryVM(SettingsViewModel parent)
        {
            _parent = parent;

            // Open Database Context
            _UoW = new UnitOfWork();

            _savePending = false;
            List<Injury> InjuryList=null;
            try
            {
                ErrorCodeApp errorCode = _UoW.Injuries.GetInjuries(out InjuryList);
                // On an error code the constructor returns early, with IsVMOk false and the code
                // in LastVMError. _injuries then stays null, so Injuries returns null and
                // InjuryExists reports false for any name.
                if (errorCode != ErrorCodeApp.NONE)
                {
                    IsVMOk = false;
                    LastVMError = errorCode;
                    return;
                }
            }
            catch (Exception ex)
            {
               // An exception is logged and the constructor returns early with IsVMOk false, as
               // for an error code.
               ErrorLogFile.LogException(ex);
               IsVMOk = false;
               LastVMError = ErrorCodeApp.GEN_EXCEPTION;
               return;
            }

            // Get Key Data 
            _injuries = new ObservableCollection<InjuryViewModel>();
            if (InjuryList != null)
            {
                InjuryViewModel InjuryVM;
                foreach (Injury i in InjuryList)
                {
                    InjuryVM = new InjuryViewModel(this, i);

                    if (InjuryVM != null)
                        _injuries.Add(InjuryVM);
                }
            }
            // Setting the name through the property raises its change notification, and an empty
            // name keeps the add command disabled.
            InjuryName = "";

            IsVMOk = true;
        }

        #region Private Members




        private void RegisterForMessages()
        {
        }

        #endregion // Private Members

        #region IDisposable members

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }



        #region INJURIES

        public ObservableCollection<InjuryViewModel> Injuries
        {
            get { return _injuries; }
        }



        public string InjuryName
        {
            get { return _injuryName; }
            set
            {
                if (value == _injuryName)
                {
                    return;
                }
                _injuryName = value;

                OnPropertyChanged("InjuryName");
            }

        }



        public override string DisplayName
        {
            get { return Strings.Label_Indications; }
        }






        public ICommand SaveInjuryCommand
        {
            get
            {
                if (_saveInjuryCommand == null)
                {
                    _saveInjuryCommand = new RelayCommand(
                        param => this.SaveInjury(),
                        param => this.CanSaveInjury
                        );
                }
                return _saveInjuryCommand;
            }
        }

        public ICommand CancelInjuryCommand
        {
            get
            {
                if (_cancelInjuryCommand == null)
                {
                    _cancelInjuryCommand = new RelayCommand(
                        param => this.CancelInjury());
                }
                return _cancelInjuryCommand;
            }
        }


        public ICommand AddInjuryCommand
        {
            get
            {
                if (_addInjuryCommand == null)
                {
                    _addInjuryCommand = new RelayCommand(
                        param => this.AddInjury(),
                        param => this.CanAddInjury
                        );
                }
                return _addInjuryCommand;
            }
        }


        /// <summary>
        /// The save command is enabled only after an add, a delete or a child's edit report has set
        /// _savePending.
        /// </summary>
        bool CanSaveInjury { get { return _savePending; } }

        /// <summary>
        /// If SaveUowAndInformUser reports failure, the method returns with _savePending still
        /// true, so the user can try again; on success the sheet is closed.
        /// </summary>
        void SaveInjury()
        {
            try
            {
                // update Database
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                    return;
                // Marks the injuries held in GlobalData as stale once the commit has succeeded.
                GlobalData.InvalidateInjuries();
                _savePending = false;

                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception ex)
            {
               ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Closes the sheet without committing; any staged inserts or deletes remain in _UoW until
        /// it is disposed.
        /// </summary>
        void CancelInjury()
        {
            _parent.OnLevel3SheetCancelled();
        }

        /// <summary>
        /// Enabled for any non-empty name, including one made only of spaces.
        /// </summary>
        bool CanAddInjury { get { return (_injuryName != null && _injuryName != String.Empty); } }
        void AddInjury()
        {
            // The check is repeated because Execute can be called without CanExecute having been
            // asked first.
            if (_injuryName == null || _injuryName == String.Empty)
                return;

            // check if not already exist
            if (InjuryExists(_injuryName))
            {
                // Reached when InjuryExists finds an exact, case-sensitive match among the listed
                // names, including ones added but not yet saved; Knee blocks a second Knee but not
                // knee. The typed name is kept.
                GeneralStatusViewModel vm = new GeneralStatusViewModel(
                            Strings.TitleStatus_AddInjury,
                            _injuryName + " " + Strings.Info_alreadyExists+".");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
                return;
            }

            // The entity is inserted into the unit of work before the collection is updated, so if
            // Insert throws, the list and _savePending stay as they were.
            try
            {
                // Create new injury

                Injury newInjury = new Injury()
                {
                    Name = _injuryName
                };

                // add to DataBase
                _UoW.Injuries.Insert(newInjury);

                // Add to collection
                InjuryViewModel InjuryVM = new InjuryViewModel(this, newInjury);
                if (InjuryVM != null)
                    _injuries.Add(InjuryVM);

                // change status
                _savePending = true;

                // clear name
                InjuryName = "";
            }
            catch (Exception ex)
            {
               ErrorLogFile.LogException(ex);
            }

        }

        #endregion // INJURIES



        #region IContainerInjury Members


        /// <summary>
        /// Called by an InjuryViewModel when the user asks to delete it. The in-use check against
        /// the indications runs outside the try block, so a database error there reaches the
        /// caller. An injury in use is never removed; a status dialog is shown instead.
        /// </summary>
        public void OnInjuryDeleteRequest(InjuryViewModel item)
        {
            if (item == null) 
                return;

            // can it be deleted => check Indication Table for use of the injury
            if (_UoW.Indications.InjuryIDInUse(item.InjuryID))
            {
                GeneralStatusViewModel vm = new GeneralStatusViewModel(Strings.TitleStatus_DeleteIndication,
                                                    Strings.Info_CannotDeleteIndication);
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
                return;
            }
            
            // ok to delete
            try
            {
                // delete from database
                _UoW.Injuries.Delete(item.DBInjury);

                // Removal from the collection follows the staged delete, so the list changes only
                // when Delete succeeded.
                _injuries.Remove(item);

                // change status
                _savePending = true;
            }
            catch (Exception ex)
            {
               ErrorLogFile.LogException(ex);
            }
        }



        /// <summary>
        /// Lets a child view model mark the sheet as changed after editing an injury, which enables
        /// the save command.
        /// </summary>
        public void OnInjurySavePending()
        {
            _savePending = true;
        }


        /// <summary>
        /// Linear scan over loaded and newly added items using ordinal string equality; a null name
        /// matches an item whose Name is null.
        /// </summary>
        public bool InjuryExists(string name)
        {
            if (_injuries != null)
            {
                foreach (InjuryViewModel vm in _injuries)
                {
                    if (vm.Name == name)
                        return true;
                }
            }
            return false;
        }






        #endregion




        #endregion

        #region ISettingsWorkspaceVM Members

        public bool SavePending
        {
            get
            {
                return _savePending;
            }
        }

        /// <summary>
        /// Routes the parent's save request through the same path as the save button, including
        /// closing the sheet on success.
        /// </summary>
        public void SaveSettingsSheet()
        {
            SaveInjury();
        }

        public bool IsVMOk
        {
            get;
            set;
        }

        public ErrorCodeApp LastVMError
        {
            get;
            set;
        }

        #endregion //ISettingsWorkspaceVM Members



        #region IDisposable Members

        bool disposed = false;
        /// <summary>
        /// The disposed flag is set only after the unit of work has been released, so an exception
        /// partway through leaves it false; base.Dispose still runs in finally.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    // Release unmanaged Resources
                    if (disposing)
                    {
                        //Remove Messages
                        this.UnregisterMessages();

                        // Database
                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }
                    }
                    // Indicate Dispose() call has released resources
                    disposed = true;
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
        #endregion //IDisposable Members
    }
}
