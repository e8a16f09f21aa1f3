/*
 * Backs the referring-clinic settings sheet. The constructor loads every clinic through its own
 * unit of work and wraps each one in a ReferClinicViewModel, which calls back into this class for
 * deletes and edits. Adds, deletes and edits go into that unit of work and set a pending-save
 * flag. That flag enables the save command and is exposed to the parent settings page through
 * SavePending. Deleting a clinic that is still linked to an indication first asks the user and
 * records its ID, so that saving can remove those links in the same unit of work. Saving and
 * cancelling both hand control back to the parent sheet.
 */
using System;
using System.Collections.ObjectModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Data;
using LorraZo.Model;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Controller;
using LorraZo.DataAccess;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;

// refer-clinic: delete used referral clinic confirmation and deleting an instance of a physician used in a clinic
namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
	/// <summary>
    /// This ViewModel represents the Refer-Clinic settigs page the user works on for creating, editing and deleeting refer-clinic instances 
    /// </summary>
    public class ManageClinicVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM, IContainerReferClinic
    {
		#region Constructor

	    /// <summary>
	    /// If the load returns an error code, IsVMOk is set false and the constructor returns
	    /// before the list and the input fields are created, so ReferClinics is null in that case.
	    /// If the load throws, the exception is logged, IsVMOk is set false and the constructor
	    /// returns in the same way.
	    /// </summary>
	    public ManageClinicVM(SettingsViewModel parent)
        {
            _parent = parent;
            _UoW = new UnitOfWork();

            _savePending = false;

            // load all the referral clinics
            List<ReferClinic> referClinic_list = null;

            try
            {
                // load clinics from the repository
                ErrorCodeApp loadResult = _UoW.ReferClinics.GetReferClinics(out referClinic_list);
                if (loadResult != ErrorCodeApp.NONE)
                {
                    IsVMOk = false;
                    LastVMError = loadResult;
                    return;
                }
            }
             catch (Exception ex) 
            {

                ErrorLogFile.LogException(ex);
                IsVMOk = false;
                LastVMError = ErrorCodeApp.GEN_EXCEPTION;
                return;
            
            }

            // refer-clinic
            _referClinics = new ObservableCollection<ReferClinicViewModel>();
            // If the load handed back no list, referClinic_list stays null and this check skips
            // the loop.
            if (referClinic_list != null)
            {
                foreach (ReferClinic n in referClinic_list)
                {
                    ReferClinicViewModel referClinicItem = new ReferClinicViewModel(this, n);

                    // add the ViewModel to the visible list
                    if (referClinicItem != null)
                    {
                        _referClinics.Add(referClinicItem);
                    }
                }
            }

            // refer-clinic
            _clinicName = "";
            _physicianName = "";
            _phoneNumber = "";


            // refer-clinic: when deleting used clinic one needs to gather the refer-clinic ids for deleting the clinic from indication too
            _deleteReferClinicIDs = null;
            IsVMOk = true;
        }

	    #endregion // Constructor

		#region Messages

	    /// <summary>
	    /// Nothing is registered here, so ReregisterForMessages has no effect.
	    /// </summary>
	    private void RegisterForMessages()
        {
            // none
        }

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            this.RegisterForMessages();
        }

	    #endregion // Messages

		#region Binding Properties
        

        // refer-clinic
        public ObservableCollection<ReferClinicViewModel> ReferClinics
        {
            get
            {
                return _referClinics;
            }
        }

        public string ClinicName
        {
            get { return _clinicName; }
            set
            {
                if (value == _clinicName)
                {
                    return;
                }
                _clinicName = value;
                this.OnPropertyChanged("ClinicName");
            }
        }

        public string PhysicianName
        {
            get { return _physicianName; }
            set
            {
                if (value == _physicianName)
                {
                    return;
                }
                _physicianName = value;
                this.OnPropertyChanged("PhysicianName");
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (value == _phoneNumber)
                {
                    return;
                }
                _phoneNumber = value;
                this.OnPropertyChanged("PhoneNumber");
            }
        }

	    public override string DisplayName
        {
            get
            {
                return Strings.Label_ReferringClinics;
            }
        }

	    #endregion // Binding Properties

		#region Command Properties

        /// <summary>
        /// The can-execute test reads CanAddClinic, so adding is only possible while a clinic name
        /// is entered; physician and phone may stay empty.
        /// </summary>
        public ICommand AddClinicCommand
        {
            get
            {
                return _addClinicCommand ??
                       (_addClinicCommand =
                        new RelayCommand(param => AddClinic(),
                                         param => CanAddClinic));
            }
        }
        /// <summary>
        /// Enabled only while a change is pending. Adds, deletes and OnReferClinicSavePending set
        /// that flag, and only a save that completes clears it.
        /// </summary>
        public ICommand SaveClinicCommand
        {
            get
            {
                return _saveClinicCommand ??
                   (_saveClinicCommand =
                    new RelayCommand(param => SaveClinic(),
                                     param => CanSaveClinic));
            }
        }
        public ICommand CancelClinicCommand
        {
            get
            {
                return _cancelClinicCommand ??
                   (_cancelClinicCommand =
                    new RelayCommand(param => CancelClinic()));
            }
        }

        private bool CanAddClinic
        {
            get
            {
                return 
                    (_clinicName != null && _clinicName != string.Empty);
            }
        }
        /// <summary>
        /// A name already in the visible list is rejected with a status dialog instead of being
        /// inserted. On success the three input fields are cleared through their properties, so the
        /// bound text boxes empty too.
        /// </summary>
        private void AddClinic()
        {

            // refer-clinic: insert the refer clinic given by the user

            // pre checks
            if (_clinicName == null || _clinicName == string.Empty)
                return;

            // check if clinic does already exist
            if (ReferClinicExists(_clinicName))
            {
                // show the user feedback
                GeneralStatusViewModel statusDialog = new GeneralStatusViewModel(Strings.TitleStatus_AddReferringClinic, _clinicName + " " + Strings.Info_alreadyExists + ".");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusDialog);

                return;
            }

            // Insert only hands the clinic to the unit of work; that unit of work is saved later,
            // in SaveClinic.
            try
            {

                // create clinic
                ReferClinic clinic = new ReferClinic
                {
                    Clinic = _clinicName,
                    Physician = _physicianName,
                    PhoneNo = _phoneNumber
                };

                // insert it into the repos
                _UoW.ReferClinics.Insert(clinic);


                // and create a VM out of it too
                ReferClinicViewModel referClinicItem = new ReferClinicViewModel(this, clinic);

                // add the ViewModel to the visible list
                if (referClinicItem != null)
                {
                    _referClinics.Add(referClinicItem);
                }


                _savePending = true;

                // Clearing the name also disables AddClinicCommand again through CanAddClinic.
                ClinicName = "";
                PhysicianName = "";
                PhoneNumber = "";

            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

	    private bool CanSaveClinic
        {
            get
            {
                return _savePending;
            }
        }
        private void SaveClinic()
        {

            // The indication links are removed in the unit of work before the save call, so the
            // clinic deletes and their link removals go through the same save.
            try
            {
                // refer-clinic: delete given ids of a clinic, if the clinic was used previously by an indication
                _UoW.Indications.DeleteReferClinicIDsFromIndications(_deleteReferClinicIDs);

                // When the save reports failure, the method returns early: the pending flag stays
                // set, global clinic data is not invalidated and the sheet stays open.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                    return;

                // invalidate glob files because referclinics changed
                GlobalData.InvalidateReferClinics();

                _savePending = false;

                // return to general settings ViewModel to go out of the current Level 3 sheet (actually this settings ManageClinic sheet)
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

        }

        /// <summary>
        /// Leaves the sheet without saving, and without clearing the pending flag or the changes
        /// held in the unit of work.
        /// </summary>
        private void CancelClinic()
        {
            _parent.OnLevel3SheetCancelled();
        }

        /// <summary>
        /// Called by a clinic item when the user asks to delete it. A clinic not used by any
        /// indication is deleted at once. A clinic still in use needs the user's confirmation, and
        /// its ID is then kept for SaveClinic.
        /// </summary>
        public void OnReferClinicDeleteRequest(ReferClinicViewModel item)
        {
            if (item == null)
                return;

            // 1) check in the indications if this instance is used
            //      if yes: ask the user whether to go on, deleting the clinic will also delete its links to indications
            //      if no: delete the clinic directly
            if (_UoW.Indications.ReferClinicIDInUse(item.ReferClinicID))
            {
                // The result is read as soon as the notification returns, so the question handler
                // must have set dialog.Result by then. Any answer other than BUTTON1 leaves the
                // clinic untouched.
                DialogQuestion dialog = new DialogQuestion(DialogEnums.DialogQuestionType.DELETE_CLINIC, Strings.Misc_Yes, Strings.Misc_No);
                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", dialog);

                // did the user choose to go through with deleting the item?
                if (dialog.Result != DialogQuestionResult.BUTTON1)
                    return;

                // create list with referClinics to delete if not present to store the current refer clinic id
                if (_deleteReferClinicIDs == null)
                {
                    // Created lazily, so the list stays null until the first deletion of a clinic
                    // that is in use.
                    _deleteReferClinicIDs = new List<int>();
                }

                // add the id of the to be deleted referClinic
                _deleteReferClinicIDs.Add(item.ReferClinicID);
            }

            // Unused clinics reach this point directly; clinics in use reach it only after
            // confirmation and after their ID was recorded.
            try
            {
                // 2) delete the clinic 
                _UoW.ReferClinics.Delete(item.DBReferClinic);

                // 3) remove the VM instance from the visible clinic list
                _referClinics.Remove(item);

                _savePending = true;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

		public void OnReferClinicSavePending()
		{
			// set flag so the GeneralSettingsVM can check about this
			_savePending = true;
		}
        

        // refer-clinic: performs check for not saving the same clinic again
        public bool ReferClinicExists(string clinicName)
        {
            // Uses string equality, so the match is exact and case-sensitive: "City Clinic" and
            // "city clinic" count as different. Clinics already removed from the list in this
            // session no longer block their name.
            if (_referClinics != null)
            {
                foreach (var item in _referClinics)
                {
                    if (item.Clinic == clinicName)
                        return true;
                }
            }

            return false;
        }
         

	    #endregion // Command Properties

		#region ISettingsWorkspaceVM

        /// <summary>
        /// Exposes the same flag that enables SaveClinicCommand to callers using
        /// ISettingsWorkspaceVM.
        /// </summary>
        public bool SavePending
        {
            get
            {
                return _savePending;
            }
        }

        // c: 28.4.12 implemenation of ISettingsWorkspaceVM of Save all changes made (The SettingsViewModel requests this)
        public void SaveSettingsSheet()
        {
            // After a save that completes, this also calls OnLevel3SheetCancelled on the parent,
            // just as the save button does.
            this.SaveClinic();
        }

	    #endregion // ISetingsWorkspaceVM

		#region IDisposable

	    public bool IsVMOk { get; set; }
		public ErrorCodeApp LastVMError { get; set; }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. base.Dispose runs in finally, so the
        /// base class is released even when unregistering or disposing the unit of work throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
				try
				{
					if (disposing)
					{
						UnregisterMessages();

						// Free other resources it references here
						if (_UoW != null)
						{
							_UoW.Dispose();
							_UoW = null;
						}
					}

					// Indicate that the instance has been disposed.
					disposed = true;
				}
				catch (Exception ex)
				{
					ErrorLogFile.LogException(ex);
				}
				finally
				{
					// Dispose() any parents resources
					base.Dispose(disposing);
				}
            }
        }

	    #endregion // IDisposable

		#region Private Members

		// keeping ref ...
		private SettingsViewModel _parent;
		
		// DAL to save selection
		protected UnitOfWork _UoW;

		/// <summary>
		/// True from the first add, delete or edit until a save that completes.
		/// </summary>
		private bool _savePending;

        // refer-clinic: class members

        private ObservableCollection<ReferClinicViewModel> _referClinics;
        /// <summary>
        /// Backing fields for the add-clinic input boxes; each is reset to empty after a successful
        /// add.
        /// </summary>
        private string _clinicName;
        private string _physicianName;
        private string _phoneNumber;
        // refer-clinic: deleteReferClinic id given from the user to use for the indications table in order to reset the values where  referClinic was used
        private List<int> _deleteReferClinicIDs;

        // Commando Pattern
        private ICommand _addClinicCommand;
        private ICommand _saveClinicCommand;
        private ICommand _cancelClinicCommand;

        private bool disposed;

		#endregion // Private Members
    }
}
