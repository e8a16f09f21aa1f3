/*
 * Presents one referring clinic record for viewing and inline editing in a list. Property setters
 * write straight into the wrapped ReferClinic entity and then tell the owning ManageClinicVM that
 * a save is pending; nothing in this class persists the entity. Edit mode is only a view flag
 * toggled by the edit and confirm commands, and deletion is handed to the owner. A container that
 * is not a ManageClinicVM receives none of these notifications.
 */
using System;
using System.Windows.Input;
using LorraZo.Model;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;





namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ReferClinicViewModel : ViewModelBase
    {
        /// <summary>
        /// Setters write into this object directly; the owner can reach it through DBReferClinic to
        /// delete or save it.
        /// </summary>
        private ReferClinic _referClinic;

        /// <summary>
        /// Starts false and is only read by the view; switching it saves or reverts nothing.
        /// </summary>
        private Boolean _editMode;

        protected IContainerReferClinic _parent;

        private RelayCommand _editReferClinicCommand;
        private RelayCommand _confirmEditReferClinicCommand;
        private RelayCommand _deleteReferClinicCommand;


        #region Constructors
        public ReferClinicViewModel(IContainerReferClinic parent, ReferClinic referClinic)
        {
            _parent = parent;
            _referClinic = referClinic;
            _editMode = false;
        }

        #endregion Constructors

        #region Commands
        public ICommand EditReferClinicCommand
        {
            get
            {
                if (_editReferClinicCommand == null)
                {
                    _editReferClinicCommand = new RelayCommand((param) => this.EditReferClinic());
                }
                return _editReferClinicCommand;
            }
        }
        public ICommand ConfirmEditReferClinicCommand
        {
            get
            {
                if (_confirmEditReferClinicCommand == null)
                {
                    _confirmEditReferClinicCommand = new RelayCommand((param) => this.ConfirmEditReferClinic());
                }
                return _confirmEditReferClinicCommand;
            }
        }
        public ICommand DeleteReferClinicCommand
        {
            get
            {
                if (_deleteReferClinicCommand == null)
                {
                    _deleteReferClinicCommand = new RelayCommand((param) => this.DeleteReferClinic());
                }
                return _deleteReferClinicCommand;
            }
        }

        /// <summary>
        /// Entering and leaving edit mode changes no data; confirming neither saves nor reverts the
        /// entity.
        /// </summary>
        private void EditReferClinic()
        {
            EditMode = true;
        }
        private void ConfirmEditReferClinic()
        {
            EditMode = false;
        }
        private void DeleteReferClinic()
        {
            // The owner is asked to remove this entry; only a ManageClinicVM parent reacts, so
            // under any other parent the command does nothing.
            if (_parent is ManageClinicVM)
                ((ManageClinicVM)_parent).OnReferClinicDeleteRequest(this);
        }

        #endregion Commands


        #region ViewModel properties

        public ReferClinic DBReferClinic
        {
            get { return _referClinic; }
        }


        public Boolean EditMode
        {
            get { return _editMode; }
            set
            {
                if (value == _editMode)
                    return;

                _editMode = value;

                OnPropertyChanged("EditMode");
            }
        }


        public String Clinic
        {
            get { return _referClinic.Clinic; }
            set
            {
                // An unchanged value returns early, so no save is flagged; the comparison is
                // ordinal and case-sensitive, so changing only letter case counts as an edit.
                if (value == _referClinic.Clinic)
                    return;

                // The entity is updated before the owner is notified, so when the owner reacts the
                // new value is already in place.
                _referClinic.Clinic = value;

                OnReferClinicSavePending();

                OnPropertyChanged("Clinic");
            }
        }

        public String Physician
        {
            get { return _referClinic.Physician; }
            set
            {
                if (value == _referClinic.Physician)
                    return;

                _referClinic.Physician = value;

                OnReferClinicSavePending();

                OnPropertyChanged("Physician");
            }
        }

        public String PhoneNo
        {
            get { return _referClinic.PhoneNo; }
            set
            {
                if (value == _referClinic.PhoneNo)
                    return;

                _referClinic.PhoneNo = value;

                OnReferClinicSavePending();

                OnPropertyChanged("PhoneNo");
            }
        }

        /// <summary>
        /// Read-only; the ID identifies the record and is not edited here.
        /// </summary>
        public Int32 ReferClinicID
        {
            get { return _referClinic.ReferClinicID; }
        }

        #endregion ViewModel properties

        #region Communication
        private void OnReferClinicSavePending()
        {
            if (_parent is ManageClinicVM)
                ((ManageClinicVM)_parent).OnReferClinicSavePending();
        }

        #endregion Communication

        #region IDisposable Members

        private Boolean disposed;

        /// <summary>
        /// Holds no resources of its own, so disposal only sets the flag and calls the base class;
        /// the entity and parent are left as they are.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (!this.disposed)
            {
                try
                {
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
