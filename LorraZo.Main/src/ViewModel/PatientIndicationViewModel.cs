/*
 * Presents one patient indication for editing and lets staff close it, reopen it or ask for a new
 * one. The constructor wraps every physio, referring clinic and injury from GlobalData in child
 * view models. It then picks the ones whose IDs match the wrapped Indication. The setters write
 * straight into that Indication, which the parent later saves through the Indication property, and
 * set SavePending, which tells the parent the first time an edit arrives. Close, reopen and add
 * permissions are computed on every read, so each setter that affects them re-raises the Can*
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess;
using LorraZo.Model;
using System.ComponentModel;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Controller;
using LorraZo.StringResource;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Patient indications
    /// </summary>
    public class PatientIndicationViewModel : ViewModelBase, IDataErrorInfo, IContainerPhysio, IContainerReferClinic, IContainerInjury
    {

        #region Member variables

        /// <summary>
        /// The Indication for the patient
        /// </summary>
        private Indication _patientIndication;

        /// <summary>
        /// Every physio from GlobalData, each wrapped with this view model as its container; the
        /// list is filled once in the constructor and not rebuilt later.
        /// </summary>
        private List<PhysioViewModel> _physios;
        private PhysioViewModel _selectedPhysio;

        private List<ReferClinicViewModel> _referClinics;
        private ReferClinicViewModel _selectedReferClinic;

        private List<InjuryViewModel> _injuries;
        private InjuryViewModel _selectedInjury;

        /// <summary>
        /// True once any bound value has changed since construction; only the change from false to
        /// true reaches the parent, see SavePending.
        /// </summary>
        private bool _savePending;

        /// <summary>
        /// Reference to the parent ViewModel
        /// </summary>
        private PatientIndicationsViewModel _parent;

        /// <summary>
        /// Guards Dispose so that messenger unregistration and base disposal run only once.
        /// </summary>
        private bool disposed;

        #endregion //Member variables

        #region Commands

        private RelayCommand _closeIndicationCommand;
        private RelayCommand _reopenIndicationCommand;
        private RelayCommand _addIndicationCommand;

        #endregion //Commands

        #region constructors

        /// <summary>
        /// Constructor to add new Indication for a patient
        /// </summary>
        /// <param name="parent"></param>
        public PatientIndicationViewModel(PatientIndicationsViewModel parent)
            : this(parent, new Indication()
                    {
                        CreationDate = DateTime.Now,
                        InjuryID = 0,
                        PhysioID = 0,
                        ReferClinicID = 0,
                        Remarks = string.Empty
                    })
        {           
        }

        /// <summary>
        /// Constructor to edit Indication for a patient
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="indication"></param>
        public PatientIndicationViewModel(PatientIndicationsViewModel parent, Indication indication)
        {
            // Fields are assigned directly rather than through the properties, so construction
            // raises no change notifications and does not mark the indication as edited.
            _parent = parent;
            _patientIndication = indication;

            // Populate Physios
            _physios = new List<PhysioViewModel>();
            List<Physio> allPhysios = GlobalData.AllPhysios();
            if (allPhysios != null)
            {
                foreach (Physio p in allPhysios)
                {
                    // Each child gets this view model as its container, which is why the class
                    // implements IContainerPhysio, IContainerReferClinic and IContainerInjury.
                    PhysioViewModel pVM = new PhysioViewModel(this, p);
                    if (pVM != null)
                    {
                        _physios.Add(pVM);
                    }
                }
            }
            // Resolves the physio whose ID matches the indication; a new indication carries
            // PhysioID 0, so this is null unless some physio has ID 0.
            _selectedPhysio = GetSelectedPhysio();

            // Populate ReferClinics
            _referClinics = new List<ReferClinicViewModel>();
            List<ReferClinic> allReferClinics = GlobalData.AllReferClinics();
            if (allReferClinics != null)
            {
                foreach (ReferClinic p in allReferClinics)
                {
                    ReferClinicViewModel rVM = new ReferClinicViewModel(this, p);
                    if (rVM != null)
                    {
                        _referClinics.Add(rVM);
                    }
                }
            }
            // Resolved the same way by ReferClinicID; null when no clinic matches.
            _selectedReferClinic = GetSelectedReferClinic();

            // Populate Injuries
            _injuries = new List<InjuryViewModel>();
            List<Injury> allInjuries = GlobalData.AllInjuries();
            if (allInjuries != null)
            {
                foreach (Injury p in allInjuries)
                {
                    InjuryViewModel iVM = new InjuryViewModel(this, p);
                    if(iVM != null)
                    {
                        _injuries.Add(iVM);
                    }
                }
            }
            // Resolved the same way by InjuryID; a null result makes DisplayName show the
            // new-indication label.
            _selectedInjury = GetSelectedInjury();

            // Set last and directly, so filling the lists and selections leaves the indication
            // unmodified and the parent is not told of an edit.
            _savePending = false;
        } // constructor

        #endregion constructors

        #region Properties

        /// <summary>
        /// Gets the ID of the (new) indication
        /// </summary>
        public int IndicationID
        {
            get
            {
                return _patientIndication.IndicationID;
            }
        }

        /// <summary>
        /// Gets the ID of the patient of the indication
        /// </summary>
        public int PatientID
        {
            get
            {
                return _patientIndication.PatientID;
            }
        }

        /// <summary>
        /// Gets the injuries.
        /// </summary>
        /// <value>The Injuries.</value>
        public List<InjuryViewModel> Injuries
        {
            get
            {
                return _injuries;
            }
        }

        /// <summary>
        /// Gets or sets the Injury
        /// </summary>
        public InjuryViewModel SelectedInjury
        {
            get 
            {
                return _selectedInjury; 
            }
            set 
            {
                // Only a real change proceeds, and the new injury must not be null because its
                // InjuryID is copied into the model before any notification goes out.
                if (value == _selectedInjury)
                    return;
                _selectedInjury = value;
                _patientIndication.InjuryID = _selectedInjury.InjuryID;
                OnPropertyChanged("SelectedInjury");
                // DisplayName is raised here because it shows the injury name; the final
                // SavePending assignment raises the Can* flags again only if it actually flips.
                OnPropertyChanged("DisplayName");
                OnPropertyChanged("CanCloseIndication");
                OnPropertyChanged("CanReopenIndication");
                OnPropertyChanged("CanAddIndication");
                SavePending = true;
            }
        }

        /// <summary>
        /// Gets the physios
        /// </summary>
        public List<PhysioViewModel> Physios
        {
            get
            {
                return _physios;
            }
        }

        /// <summary>
        /// Gets or sets the physio
        /// </summary>
        public PhysioViewModel SelectedPhysio
        {
            get
            {
                return _selectedPhysio;
            }
            set
            {
                if (value == _selectedPhysio)
                    return;
                // Stores the wrapper for the binding and copies its PhysioID into the model, so
                // the saved Indication carries the choice.
                _selectedPhysio = value;
                OnPropertyChanged("SelectedPhysio");
                _patientIndication.PhysioID = _selectedPhysio.PhysioID;
                SavePending = true;
            }
        }

        /// <summary>
        /// Gets the refer clinics
        /// </summary>
        public List<ReferClinicViewModel> ReferClinics
        {
            get
            {
                return _referClinics;
            }
        }

        /// <summary>
        /// Gets or sets the refer clinic
        /// </summary>
        public ReferClinicViewModel SelectedReferClinic
        {
            get
            {
                return _selectedReferClinic;
            }
            set
            {
                if (value == _selectedReferClinic)
                    return;
                // Same pattern as the physio: the wrapper is kept for binding, and its
                // ReferClinicID goes into the model.
                _selectedReferClinic = value;
                OnPropertyChanged("SelectedReferClinic");
                _patientIndication.ReferClinicID = _selectedReferClinic.ReferClinicID;
                SavePending = true;
            }
        }

        /// <summary>
        /// Gets or sets the Remarks
        /// </summary>
        public string Remarks
        {
            get { return _patientIndication.Remarks; }
            set
            {
                // Unchanged text returns early, so re-binding the same value does not mark the
                // indication edited.
                if (value == _patientIndication.Remarks)
                    return;
                _patientIndication.Remarks = value;
                SavePending = true;
                OnPropertyChanged("Remarks");
            }
        }

        /// <summary>
        /// Gets or sets the CreationDate
        /// </summary>
        public DateTime CreationDate
        {
            get { return _patientIndication.CreationDate; }
            set
            {
                // Writing the same date again changes nothing; a new date marks the indication
                // edited.
                if (value == _patientIndication.CreationDate)
                    return;
                _patientIndication.CreationDate = value;
                SavePending = true;
                OnPropertyChanged("CreationDate");
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Gets or sets the EndDate
        /// </summary>
        public DateTime? EndDate
        {
            get { return _patientIndication.EndDate; }
            set
            {
                // Nullable comparison treats null as equal to null, so reopening an indication
                // that is already open changes nothing; IsClosed reads EndDate, hence the extra
                // Can* notifications.
                if (value == _patientIndication.EndDate)
                    return;
                _patientIndication.EndDate = value;
                SavePending = true;
                OnPropertyChanged("EndDate");
                OnPropertyChanged("CanCloseIndication");
                OnPropertyChanged("CanReopenIndication");
                OnPropertyChanged("CanAddIndication");
            }
        }

        /// <summary>
        /// Gets the Model.Indication object (only for save purpose)
        /// </summary>
        public Indication Indication
        {
            // Returns the same object the setters modify, so saving it stores every edit made
            // through this view model.
            get
            {
                return _patientIndication;
            }
        }
        
        /// <summary>
        /// Shows if there are unsaved changes in this Indication
        /// </summary>
        public bool SavePending
        {
            get 
            {
                return _savePending;
            }
            set
            {
                // Only a real change continues, so the parent hears OnIndicationEdited once per
                // flip from false to true, not on every keystroke; a reset to false only refreshes
                // the bindings.
                if (value == _savePending)
                    return;
                _savePending = value;
                if (_savePending)
                {
                    // The parent receives the indication's current ID, whatever value it holds for
                    // an indication not yet saved.
                    _parent.OnIndicationEdited(_patientIndication.IndicationID);
                }
                OnPropertyChanged("CanCloseIndication");
                OnPropertyChanged("CanReopenIndication");
                OnPropertyChanged("CanAddIndication");
            }
        }


        /// <summary>
        /// Gets the name of the ViewModel, which is displayed
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The result is the formatted creation date, four spaces, then the injury name.
                // Example: with the injury "Knee" selected it ends in "Knee"; with no injury, or
                // one with an empty name, Label_IndicationNew takes its place.
                return ConvertToDisplay.GetDateFormattedString(CreationDate) + "    " +
            ((SelectedInjury == null || SelectedInjury.Name == string.Empty) ? Strings.Label_IndicationNew : SelectedInjury.Name);
            }
        }

        /// <summary>
        /// Shows if the Indication is valid
        /// </summary>
        public bool IsValid
        {
            get
            {
                return _patientIndication.IsValid;
            }
        }

        /// <summary>
        /// Shows if the indication is closed
        /// </summary>
        public bool IsClosed
        {
            get
            {
                // An indication counts as closed exactly when it has an end date, whatever that
                // date is.
                return EndDate.HasValue;
            }
        }

        /// <summary>
        /// Shows if it is possible to close this indication
        /// </summary>
        public bool CanCloseIndication
        {
            get
            {
                // Requires an open, valid indication with a positive ID; with an ID of 0 or less
                // the indication cannot be closed, even if it is valid.
                return (!IsClosed) && IsValid && IndicationID > 0;
            }
        }

        /// <summary>
        /// Shows if it is possible to reopen this indication
        /// </summary>
        public bool CanReopenIndication
        {
            get
            {
                // Only the parent's last indication can be reopened, so older closed indications
                // stay closed.
                return IsClosed && IndicationID == _parent.LastIndicationID;
            }
        }

        /// <summary>
        /// Shows if it is possible to add a new indication (depends on the other patient indications)
        /// </summary>
        public bool CanAddIndication
        {
            get
            {
                // Delegates to the parent, because whether an indication may be added depends on
                // all of the patient's indications, not on this one.
                return _parent.CanAddIndication;
            }
        }

        /// <summary>
        /// Gets the close command
        /// </summary>
        public ICommand CloseIndicationCommand
        {
            get
            {
                if (_closeIndicationCommand == null)
                {
                    // Created on first use and cached; it has no can-execute delegate, and
                    // CloseIndication itself does not check CanCloseIndication.
                    _closeIndicationCommand = new RelayCommand(param => CloseIndication());
                }

                return _closeIndicationCommand;
            }
        }

        /// <summary>
        /// Gets the reopen command
        /// </summary>
        public ICommand ReopenIndicationCommand
        {
            get
            {
                if (_reopenIndicationCommand == null)
                {
                    // Cached like the close command; ReopenIndication does not check
                    // CanReopenIndication either.
                    _reopenIndicationCommand = new RelayCommand(param => ReopenIndication());
                }

                return _reopenIndicationCommand;
            }
        }

        /// <summary>
        /// Gets the add command
        /// </summary>
        public ICommand AddIndicationCommand
        {
            get
            {
                if (_addIndicationCommand == null)
                {
                    // Cached like the others; the command only forwards to the parent.
                    _addIndicationCommand = new RelayCommand(param => AddIndication());
                }

                return _addIndicationCommand;
            }
        }

        #endregion Properties

        #region Command methods

        /// <summary>
        /// Close this indication
        /// </summary>
        private void CloseIndication()
        {
            // Setting EndDate through the property marks the indication edited and refreshes the
            // Can* flags before the parent is told; DateTime.Today has no time part.
            EndDate = DateTime.Today;
            _parent.OnIndicationClosed();
        }

        /// <summary>
        /// Reopen this indication
        /// </summary>
        private void ReopenIndication()
        {
            // Clearing EndDate through the property marks the indication edited and re-enables
            // closing before the parent reacts.
            EndDate = null;
            _parent.OnIndicationReopened();
        }

        /// <summary>
        /// Add a new indication (handled by the parent)
        /// </summary>
        private void AddIndication()
        {
            // The parent creates the new indication; this view model only forwards the request.
            _parent.OnAddIndicationRequest();
        }

        #endregion Command methods

        #region OwnMethods

        /// <summary>
        /// Internal dynamiclly creation of selected Physrio. Needed because no BindingToInt
        /// </summary>
        /// <returns></returns>
        private PhysioViewModel GetSelectedPhysio()
        {
            // Null when the list is empty or no physio has the indication's PhysioID; if several
            // share the ID, the first in GlobalData order wins. Example: PhysioID 3 selects the
            // wrapper whose PhysioID is 3.
            if (_physios != null && _physios.Count > 0)
            {
                return (from p in _physios
                        where p.PhysioID == _patientIndication.PhysioID
                        select p).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Internal dynamiclly creation of selected ReferClinic. Needed because no BindingToInt
        /// </summary>
        /// <returns></returns>
        private ReferClinicViewModel GetSelectedReferClinic()
        {
            // Same rule by ReferClinicID: the first match, or null when the list is empty or
            // nothing matches.
            if (_referClinics != null && _referClinics.Count > 0)
            {
                return (from p in _referClinics
                        where p.ReferClinicID == _patientIndication.ReferClinicID
                        select p).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Internal dynamiclly creation of selected Injury. Needed because no BindingToInt
        /// </summary>
        /// <returns></returns>
        private InjuryViewModel GetSelectedInjury()
        {
            if (_injuries != null && _injuries.Count > 0)
            {
                // Same rule by InjuryID: the first match, or null when the list is empty or
                // nothing matches.
                return (from p in _injuries
                        where p.InjuryID == _patientIndication.InjuryID
                        select p).FirstOrDefault();
            }
            return null;
        }

        #endregion OwnMethods

        #region IDataErrorInfo

        public string Error
        {
            // The whole-object error text comes straight from the model's IDataErrorInfo.
            get { return ((IDataErrorInfo)_patientIndication).Error; }
        }

        public string this[string columnName]
        {
            get
            {
                // Only SelectedInjury is validated, by asking the model about InjuryID because the
                // view binds the wrapper rather than the ID; every other column reports no error
                // as null.
                string result = null;
                switch (columnName)
                {
                    case "SelectedInjury":
                        result = ((IDataErrorInfo)_patientIndication)["InjuryID"];
                        break;
                    default:
                        break;
                }
                // For provocing Error display (IsValid) 
                CommandManager.InvalidateRequerySuggested();
                return result;
            }
        }
        #endregion IDataErrorInfo

        #region Destructor

        /// <summary>
        /// dispose resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The body runs only once; unregistration happens only on explicit disposal,
            // exceptions are logged instead of thrown, and base disposal always runs in finally.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        Messenger.Unregister(this);
                    }
                    // Note disposing has been done.
                    disposed = true;
                }
                catch (Exception exc)
                {
                    ErrorLogFile.LogException(exc);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }


        #endregion Destructor

    }
}
