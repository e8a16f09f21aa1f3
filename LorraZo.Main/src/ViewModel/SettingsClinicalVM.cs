/*
 * Backs the clinical settings page, which holds no editable values of its own and only routes the
 * user to level-3 sheets. Each of five lazily built commands calls a private method that passes
 * one SettingsLevel3 value to the owning SettingsViewModel, so the parent decides what is shown
 * next. Because nothing is edited here, the save members report nothing pending and do no work,
 * and the error members always report success.
 */
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using System.ComponentModel;
using System.Windows.Input;
using LorraZo.Model;
using LorraZo.Controller;
using LorraZo.Common;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Settings clinical workspace
    /// </summary>
    public class SettingsClinicalVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel2VM
    {
        /// <summary>
        /// Owner passed in at construction. Every command calls it without a null check, so a null
        /// parent makes any command throw when it runs.
        /// </summary>
        private SettingsViewModel _parent;

        /// <summary>
        /// Cached command instances, each built on the first read of its property so the view binds
        /// to the same object every time.
        /// </summary>
        private RelayCommand _selectPhysiosCommand;
        private RelayCommand _selectClinicsCommand;
        private RelayCommand _selectInjuriesCommand;
        private RelayCommand _selectCompanyCommand;
        private RelayCommand _selectPatientFieldCommand;

        #region Construction

        /// <summary>
        /// Create VM
        /// </summary>
        public SettingsClinicalVM(SettingsViewModel parent)
        {
            _parent = parent;
        }
        #endregion

        #region Public Overrides
        /// <summary>
        /// Display name
        /// </summary>
        public override string DisplayName
        {
            get { return Strings.Label_ClinicalSettings; }
        }
        #endregion

        #region Command
        /// <summary>
        /// Select Physios 
        /// </summary>
        public ICommand SelectPhysiosCommand
        {
            get
            {
                // The first getter call builds the command and later calls return the cached one.
                // The parameter passed by the view is ignored.
                if (_selectPhysiosCommand == null)
                    _selectPhysiosCommand = new RelayCommand((param) => SelectPhysios());

                return _selectPhysiosCommand;
            }
        }
        /// <summary>
        /// Select Clinics 
        /// </summary>
        public ICommand SelectClinicsCommand
        {
            get
            {
                if (_selectClinicsCommand == null)
                    _selectClinicsCommand = new RelayCommand((param) => SelectClinics());

                return _selectClinicsCommand;
            }
        }
        /// <summary>
        /// Select Injuries 
        /// </summary>
        public ICommand SelectInjuriesCommand
        {
            get
            {
                if (_selectInjuriesCommand == null)
                    _selectInjuriesCommand = new RelayCommand((param) => SelectInjuries());

                return _selectInjuriesCommand;
            }
        }
        /// <summary>
        /// Select Company 
        /// </summary>
        public ICommand SelectCompanyCommand
        {
            get
            {
                if (_selectCompanyCommand == null)
                    _selectCompanyCommand = new RelayCommand((param) => SelectCompany());

                return _selectCompanyCommand;
            }
        }

        /// <summary>
        /// Select PatientField 
        /// </summary>
        public ICommand SelectPatientFieldCommand
        {
            get
            {
                if (_selectPatientFieldCommand == null)
                    _selectPatientFieldCommand = new RelayCommand((param) => SelectPatientField());

                return _selectPatientFieldCommand;
            }
        }



        #endregion

        #region Method

        /// <summary>
        /// The selectors differ only in the SettingsLevel3 value they hand the parent. A new
        /// sub-page follows the same pattern of value, field, property and method.
        /// </summary>
        private void SelectPhysios() { _parent.OnLevel3SheetSelected(SettingsLevel3.PHYSIOS); }
        private void SelectClinics() { _parent.OnLevel3SheetSelected(SettingsLevel3.CLINICS); }
        private void SelectInjuries() { _parent.OnLevel3SheetSelected(SettingsLevel3.INJURIES); }
        private void SelectCompany() { _parent.OnLevel3SheetSelected(SettingsLevel3.COMPANY); }
        private void SelectPatientField() { _parent.OnLevel3SheetSelected(SettingsLevel3.PATIENT_FIELD); }
        #endregion

        #region ISettingsLevel2VM Members

        /// <summary>
        /// Is settings save pending
        /// </summary>
        public bool SavePending
        {
            // Always false, since none of this page's commands change any value.
            get { return false; }
        }

        /// <summary>
        /// Does nothing, which matches SavePending never reporting anything to save.
        /// </summary>
        public void SaveSettingsSheet() { }

        #endregion

        #region ViewModelBase
        /// <summary>
        /// Is VM ok to notify model
        /// </summary>
        public bool IsVMOk
        {
            // Always reports the VM as valid. The setter discards any assigned value, so this
            // state cannot be changed from outside.
            get { return true; }
            set { ;}
        }

        public ErrorCodeApp LastVMError
        {
            // Always NONE, and assignments are ignored in the same way.
            get { return ErrorCodeApp.NONE; }
            set { ;}
        }
        #endregion
    }
}
