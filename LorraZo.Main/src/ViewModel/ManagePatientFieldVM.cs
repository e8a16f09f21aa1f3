/*
 * Lets staff add, rename and remove up to two extra patient fields. The constructor loads the
 * current field settings into one ExtraPatientFields object through a unit of work that this view
 * model owns until it is disposed. Property setters and the add and delete commands change only
 * that in-memory object and set _savePending; deleting a field also flags that field's stored
 * patient data for removal. Save writes the settings, runs any flagged deletions and commits
 * through the application controller. It clears the pending flag and closes the sheet only when
 * the commit succeeds. Cancel closes the sheet without writing anything.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;



namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManagePatientFieldVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        private SettingsViewModel _parent;
        /// <summary>
        /// Kept open for the whole life of the sheet so that the load, the setting changes and the
        /// deletions all go through one unit of work that SavePatientField commits; it is released
        /// in Dispose.
        /// </summary>
        protected UnitOfWork _UoW;

        /// <summary>
        /// Set by any change to an enable flag or a name, and cleared only after a successful
        /// commit; it drives both the Save command and SavePending.
        /// </summary>
        private bool _savePending;
        /// <summary>
        /// Working copy of the two field slots; all the Extra properties read and write through it.
        /// </summary>
        private ExtraPatientFields _extraFields;

        // Temporaries
        private string _newFieldName;

        /// <summary>
        /// Per-slot edit flags for the view; toggling them does not mark anything for saving.
        /// </summary>
        private bool _editMode1;
        private bool _editMode2;
        /// <summary>
        /// Set when a field is deleted so that SavePatientField also removes that field's data from
        /// all patients; reset once the delete call has been made.
        /// </summary>
        private bool _deleteDBExtra1;
        private bool _deleteDBExtra2;


        private RelayCommand _addFieldCommand;
        private RelayCommand _saveFieldCommand;
        private RelayCommand _cancelFieldCommand;

        private RelayCommand _editField1Command;
        private RelayCommand _confirmEditField1Command;
        private RelayCommand _deleteField1Command;

        private RelayCommand _editField2Command;
        private RelayCommand _confirmEditField2Command;
        private RelayCommand _deleteField2Command;



        public ManagePatientFieldVM(SettingsViewModel parent)
        {
            _parent = parent;
            _UoW = new UnitOfWork();

            _savePending = false;

            _extraFields = null;
            try
            {
                _extraFields = _UoW.UserSettings.GetExtraPatientFields();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            _newFieldName = "";
            _editMode1 = false;
            _editMode2 = false;
            _deleteDBExtra1 = false;
            _deleteDBExtra2 = false;


            IsVMOk = (_extraFields != null);
            if (!IsVMOk)
                LastVMError = ErrorCodeApp.EF_CONNECT_FAIL;
        }


        private void  RegisterForMessages()
        {
            // NOTHING SO FAR!!!!
        }

        public void UnregisterMessages()
        {
            // Removes every messenger registration held by this instance; Dispose calls it.
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }


        // Properties

        public bool Extra1Enable
        {
            get
            {
                return _extraFields.Extra1Enable;
            }
            set
            {
                // Assigning the current value returns early, so it neither marks the sheet dirty
                // nor raises change events.
                if (value == _extraFields.Extra1Enable)
                {
                    return;
                }

                _extraFields.Extra1Enable = value;
                _savePending = true;

                // ContainsExtraField and ExtraFieldFull are computed from both enable flags, so
                // their change notifications must be raised here as well, or the view keeps stale
                // values.
                base.OnPropertyChanged("Extra1Enable");
                base.OnPropertyChanged("ContainsExtraField");
                base.OnPropertyChanged("ExtraFieldFull");
            }
        }

        public string Extra1Name
        {
            get
            {
                return _extraFields.Extra1Name;
            }
            set
            {
                if (value == _extraFields.Extra1Name)
                {
                    return;
                }

                // Renaming a field marks the sheet dirty but touches no stored patient data.
                _extraFields.Extra1Name = value;
                _savePending = true;

                base.OnPropertyChanged("Extra1Name");
            }
        }

        public bool Extra2Enable
        {
            get
            {
                return _extraFields.Extra2Enable;
            }
            set
            {
                if (value == _extraFields.Extra2Enable)
                {
                    return;
                }

                _extraFields.Extra2Enable = value;
                _savePending = true;

                // Raises the same derived-property notifications as Extra1Enable, for the same
                // reason.
                base.OnPropertyChanged("Extra2Enable");
                base.OnPropertyChanged("ContainsExtraField");
                base.OnPropertyChanged("ExtraFieldFull");
            }
        }

        public string Extra2Name
        {
            get
            {
                return _extraFields.Extra2Name;
            }
            set
            {
                if (value == _extraFields.Extra2Name)
                {
                    return;
                }

                _extraFields.Extra2Name = value;
                _savePending = true;

                base.OnPropertyChanged("Extra2Name");
            }
        }

        public bool ContainsExtraField
        {
            get
            {
                // True when at least one slot is in use.
                return ( Extra1Enable || Extra2Enable );
            }
        }

        public bool ExtraFieldFull
        {
            get
            {
                // True when both slots are in use, which leaves AddPatientField no free slot.
                // Example: Extra1 on and Extra2 off give ContainsExtraField true and
                // ExtraFieldFull false.
                return ( Extra1Enable && Extra2Enable );
            }
        }


        public bool EditMode1
        {
            get
            {
                return _editMode1;
            }
            set
            {
                if (value == _editMode1)
                {
                    return;
                }
                else
                {
                    _editMode1 = value;
                    base.OnPropertyChanged("EditMode1");
                }
            }
        }


        public bool EditMode2
        {
            get
            {
                return _editMode2;
            }
            set
            {
                if (value == _editMode2)
                {
                    return;
                }
                else
                {
                    _editMode2 = value;
                    base.OnPropertyChanged("EditMode2");
                }
            }
        }


        public string NewFieldName
        {
            get
            {
                return _newFieldName;
            }
            set
            {
                // Typing a name does not affect _savePending; only moving it into a slot does.
                if (value == _newFieldName)
                {
                    return;
                }

                _newFieldName = value;

                base.OnPropertyChanged("NewFieldName");
            }
        }



        // Commands

        public override string DisplayName
        {
            get
            {
                return Strings.Title_AddPatientFields;
            }
        }


        /// <summary>
        /// As with the other commands here, the RelayCommand is built on first read and then
        /// cached.
        /// </summary>
        public ICommand AddFieldCommand
        {
            get
            {
                if (_addFieldCommand == null)
                {
                    _addFieldCommand = new RelayCommand(
                        param => this.AddPatientField(),
                        param => this.CanAddPatientField
                        );
                }

                return _addFieldCommand;
            }
        }


        public ICommand SaveFieldCommand
        {
            get
            {
                if (_saveFieldCommand == null)
                {
                    _saveFieldCommand = new RelayCommand(
                        param => this.SavePatientField(),
                        param => this.CanSavePatientField
                        );
                }

                return _saveFieldCommand;
            }
        }

        public ICommand CancelFieldCommand
        {
            get
            {
                if (_cancelFieldCommand == null)
                {
                    _cancelFieldCommand = new RelayCommand(
                        param => this.CancelPatientField()
                        );
                }

                return _cancelFieldCommand;
            }
        }


        public ICommand EditField1Command
        {
            get
            {
                if (_editField1Command == null)
                {
                    _editField1Command = new RelayCommand(
                        param => this.EditField1()
                        );
                }

                return _editField1Command;
            }
        }

        public ICommand ConfirmEditField1Command
        {
            get
            {
                if (_confirmEditField1Command == null)
                {
                    _confirmEditField1Command = new RelayCommand(
                        param => this.ConfirmEditField1()
                        );
                }

                return _confirmEditField1Command;
            }
        }

        public ICommand DeleteField1Command
        {
            get
            {
                if (_deleteField1Command == null)
                {
                    _deleteField1Command = new RelayCommand(
                        param => this.DeleteField1()
                        );
                }

                return _deleteField1Command;
            }
        }



        public ICommand EditField2Command
        {
            get
            {
                if (_editField2Command == null)
                {
                    _editField2Command = new RelayCommand(
                        param => this.EditField2()
                        );
                }

                return _editField2Command;
            }
        }

        public ICommand ConfirmEditField2Command
        {
            get
            {
                if (_confirmEditField2Command == null)
                {
                    _confirmEditField2Command = new RelayCommand(
                        param => this.ConfirmEditField2()
                        );
                }

                return _confirmEditField2Command;
            }
        }

        public ICommand DeleteField2Command
        {
            get
            {
                if (_deleteField2Command == null)
                {
                    _deleteField2Command = new RelayCommand(
                        param => this.DeleteField2()
                        );
                }

                return _deleteField2Command;
            }
        }


        // private methods

        private bool CanAddPatientField
        {
            // Add is enabled for any non-empty name; a name made only of spaces also counts.
            get { return ( _newFieldName != null && _newFieldName != string.Empty ); }
        }

        private void AddPatientField()
        {
            // Applies the same guard as the can-execute check to calls that do not come through
            // the button.
            if (_newFieldName == null || _newFieldName == string.Empty)
            {
                return;
            }

            // Slot 1 is filled first, then slot 2. Example: with slot 1 enabled and slot 2 free,
            // typing Allergies enables slot 2 with that name and clears the input. When both slots
            // are enabled nothing changes, and the typed name stays in the box.
            if (!Extra1Enable)
            {
                // Going through the setters, rather than the fields, marks the sheet dirty and
                // raises the derived-property notifications.
                Extra1Enable = true;
                Extra1Name = _newFieldName;

                NewFieldName = "";
            }
            else if (!Extra2Enable)
            {
                Extra2Enable = true;
                Extra2Name = _newFieldName;

                NewFieldName = "";
            }
        }


        private bool CanSavePatientField
        {
            // Save is available only when something has changed since the load or since the last
            // successful commit.
            get { return _savePending; }
        }

        private void SavePatientField()
        {
            try
            {
                // The settings are written first and the flagged data deletions follow in the same
                // unit of work, so a single commit carries all of them.
                _UoW.UserSettings.SetExtraPatientFields(_extraFields);
                if (_deleteDBExtra1)
                {
                    _UoW.Patients.DeleteAllExtra1Data();
                    _deleteDBExtra1 = false;
                }
                if (_deleteDBExtra2)
                {
                    _UoW.Patients.DeleteAllExtra2Data();
                    _deleteDBExtra2 = false;
                }


                // The controller commits the unit of work. Only when it returns true is the
                // pending flag cleared and the sheet closed; otherwise the sheet stays open and
                // Save stays enabled.
                if (ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                {
                    _savePending = false;
                    _parent.OnLevel3SheetCancelled();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the sheet stays open and _savePending keeps its
                // value.
                ErrorLogFile.LogException(ex);
            }
        }

        private void CancelPatientField()
        {
            // Leaves without writing; any changes remain only in this instance's working copy.
            _parent.OnLevel3SheetCancelled();
        }


        private void EditField1()
        {
            // Edit mode is a view flag only; name changes go through Extra1Name, and confirming
            // just turns the flag off again.
            EditMode1 = true;
        }

        private void ConfirmEditField1()
        {
            EditMode1 = false;
        }

        private void DeleteField1()
        {
            DialogQuestion question = new DialogQuestion(DialogEnums.DialogQuestionType.DELETE_PATIENT_DATA, Strings.Misc_Yes, Strings.Misc_No);
            // The question is sent through the messenger and its Result is read right after, so
            // any answer other than Yes, including no answer, cancels the delete.
            Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", question);
            if (question.Result != DialogQuestionResult.BUTTON1)
            {
                return;
            }


            // Disabling the slot and clearing its name mark the sheet dirty; the patient data
            // itself is removed only when the user saves.
            Extra1Enable = false;
            Extra1Name = "";
            _deleteDBExtra1 = true;
        }


        private void EditField2()
        {
            EditMode2 = true;
        }

        private void ConfirmEditField2()
        {
            EditMode2 = false;
        }

        private void DeleteField2()
        {
            DialogQuestion question = new DialogQuestion(DialogEnums.DialogQuestionType.DELETE_PATIENT_DATA, Strings.Misc_Yes, Strings.Misc_No);
            Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", question);
            if (question.Result != DialogQuestionResult.BUTTON1)
            {
                return;
            }


            // Same steps as DeleteField1 but for slot 2; removing the data waits for the next
            // save.
            Extra2Enable = false;
            Extra2Name = "";
            _deleteDBExtra2 = true;
        }



        #region ISettingsWorkspaceVM MEMBERS

        /// <summary>
        /// Lets the parent see unsaved field changes; SaveSettingsSheet runs the same save as the
        /// Save button.
        /// </summary>
        public bool SavePending
        {
            get { return _savePending; }
        }

        public void SaveSettingsSheet()
        {
            SavePatientField();
        }

        #endregion



        #region IViewModel MEMBERS


        /// <summary>
        /// Plain auto-properties: the constructor sets IsVMOk to whether the field settings loaded,
        /// and nothing else in this class changes either value.
        /// </summary>
        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }

        #endregion IViewModel MEMBERS



        #region IDisposable MEMBERS

        bool disposed = false;

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the 
        // runtime from inside the finalizer and you should not reference 
        // other objects. Only unmanaged resources can be disposed.
        protected override void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // Drops the messenger registrations and disposes the owned unit of work once. An
                // exception during this cleanup is logged instead of propagated, and base.Dispose
                // still runs from finally.
                try
                {
                    // If disposing equals true, dispose all managed 
                    // and unmanaged resources.
                    if (disposing)
                    {
                        // Unregister from Messenger
                        UnregisterMessages();

                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            // Clearing the reference means later code cannot reach a unit of work
                            // that has already been disposed.
                            _UoW = null;
                        }
                    }
                    // NO UNMANAGED RESOURCES!

                    // Note disposing has been done.
                    disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // Call base class implementation.
                    base.Dispose(disposing);
                }

            }
        }

        #endregion

    }

}
