/*
 * Drives a dialog where staff pick a patient with an active indication and hand the chosen ID back
 * to the caller. The constructor loads the patient names through a unit of work and wraps them in
 * a patient list view model, which calls back into this class as its IContainerPatientList
 * container. Selecting, by double-click or by the link command, copies the selected patient's ID
 * into every PatientID item of the caller's UserInputGroup. Both selecting and cancelling
 * close the dialog with the same messenger message. The caller reads the result either from that
 * input group or from SelectedPatientID.
 */
using System.Windows.Input;
using LorraZo.DataAccess.Repositories;
using LorraZo.Business;
using LorraZo.StringResource;
using LorraZo.Model;
using LorraZo.Controller;
using LorraZo.Common.HelperFunctions;
using LorraZo.DBHelper;
using LorraZo.Common;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class LinkToPatientViewModel : ViewModelBase, IContainerPatientList
    {
        #region Fields

        PatientListViewModel _patientList;
        UserInputGroup _userInput;
        int _selectedPatientID;
        RelayCommand _dialogSelectCommand;
        RelayCommand _dialogCancelCommand;

        #endregion Fields
        #region Constructor

        public LinkToPatientViewModel()
        {
            System.Collections.Generic.List<PatientName> patientNameList;

            // The unit of work is disposed right after the load; a failed load is reported through
            // the status dialog message rather than thrown, and construction still continues.
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                ErrorCodeApp retVal = unitOfWork.Patients.GetPatientNamesWithActiveIndication(out patientNameList);
                if (retVal != ErrorCodeApp.NONE)
                {
                    // status update
                    GeneralStatusViewModel gsvm = new GeneralStatusViewModel(Strings.ErrENT_Error,
                        StringLibrary.GetErrorCodeAppString(retVal));
                    Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, gsvm);
                }                
            }

            // No patient is preselected (the list's third argument is the selected patient ID); the
            // selected ID stays 0 until a link is made.
            _patientList = new PatientListViewModel(this, patientNameList, 0);
            _selectedPatientID = 0;
        }

        /// <summary>
        /// Chains to the default constructor so the list is loaded first, then keeps the group
        /// whose PatientID items receive the chosen ID.
        /// </summary>
        public LinkToPatientViewModel(UserInputGroup input)
            : this()
        {
            _userInput = input;
        }

        #endregion Constructor

        #region Public Properties

        public int SelectedPatientID
        {
            get { return _selectedPatientID; }
        }       

        #region Interface IContainerPatientList
        public PatientListViewModel LinkPatientList
        {
            get
            {
                return _patientList;
            }
        }
        #endregion Interface IContainerPatientList

        #region Interface ViewModelBase
        public override string DisplayName
        {
            get
            {
                return Strings.Label_LinkToPatient;
            }
        }
        #endregion Interface ViewModelBase

        #endregion Public Properties
        #region Public Methods

        /// <summary>
        /// Double-click links at once without the command's CanLinkToPatient check; with no
        /// selection, the current ID (initially 0) is written out.
        /// </summary>
        public void OnPatientDoubleClick()
        {
            LinkToPatient();
        }

        #endregion Public Methods
        #region Commands

        public ICommand DialogLinkToPatientCommand
        {
            get
            {
                if (_dialogSelectCommand == null)
                {
                    _dialogSelectCommand = new RelayCommand
                    (
                        param => LinkToPatient(), param => CanLinkToPatient
                    );
                }

                return _dialogSelectCommand;
            }
        }

        public ICommand DialogCancelCommand
        {
            get
            {
                if (_dialogCancelCommand == null)
                {
                    _dialogCancelCommand = new RelayCommand
                    (
                        param => CancelLinkToPatient()
                    );
                }

                return _dialogCancelCommand;
            }
        }

        #endregion Commands
        #region Helpers

        private void LinkToPatient()
        {
            if (_patientList != null && _patientList.SelectedPatient != null)
            {
                _selectedPatientID = _patientList.SelectedPatient.PatientID;
            }

            // Set output value
            if (_userInput != null && _userInput.Items != null)
            {
                // Every matching item is set, not only the first; the cast requires
                // PatientID items to be UserInputItem<int>.
                foreach (IUserInputItem item in _userInput.Items)
                {
                    if (item.ItemType == UserInputItemName.PatientID)
                    {
                        (item as UserInputItem<int>).Value =_selectedPatientID;
                    }
                }
            }

            // close dialog
            Messenger.NotifyColleagues(MsgTypes.CLOSE_DIALOG_LINK_TO_PATIENT);
        }

        /// <summary>
        /// Enables the link command only while a patient row is selected.
        /// </summary>
        private bool CanLinkToPatient
        {
            get
            {
                return _patientList.SelectedPatient != null;
            }
        }

        /// <summary>
        /// Cancelling leaves the output items untouched and sends the same close message as a
        /// successful link.
        /// </summary>
        private void CancelLinkToPatient()
        {
            // close dialog
            Messenger.NotifyColleagues(MsgTypes.CLOSE_DIALOG_LINK_TO_PATIENT);
        }

        #endregion Helpers
    }
}
