using System;
using System.Collections.Generic;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.StringResource;

#if SIMULATION
using LorraZo.TransferController;
#else
using LorraZo.TransferController;
#endif

using LorraZo.Report;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class SettingsViewModel : ViewModelBase, IMainPageViewModel, IDisposable
    {

        #region DataMembers

        private ISettingsWorkspaceVM _currentSheet;
        private ISettingsLevel2VM _currentLevel2 = null;
        private ISettingsLevel3VM _currentLevel3 = null;

        private SettingsLevel1VM _level1Sheet;
        private Dictionary<SettingsLevel2, ISettingsLevel2VM> _level2Sheets;

        private string _displayName;

        private RelayCommand _backCommand;
        private RelayCommand _homeCommand;

        private bool disposed;

        #endregion //DataMembers

        #region Constructor

        public SettingsViewModel()
        {
            _level1Sheet = new SettingsLevel1VM(this);
            _level2Sheets = new Dictionary<SettingsLevel2, ISettingsLevel2VM>();

            _level2Sheets[SettingsLevel2.CLINICAL] = new SettingsClinicalVM(this);
            _level2Sheets[SettingsLevel2.TRAINING] = new SettingsTrainingVM(this);
            _level2Sheets[SettingsLevel2.GYM] = new SettingsGymVM(this);
            _level2Sheets[SettingsLevel2.CLIENTMODE] = new SettingsClientModeVM(this);
            _level2Sheets[SettingsLevel2.SERVICE] = new SettingsServiceVM(this);
            _level2Sheets[SettingsLevel2.SYSTEM] = new SettingsSystemVM(this);
            _level2Sheets[SettingsLevel2.DATABASE] = new SettingsDatabaseVM(this);
            _level2Sheets[SettingsLevel2.CHIPCARD] = new SettingsChipcardVM(this);
            _level2Sheets[SettingsLevel2.TECH_ANALYSIS] = new TechnicalAnalysisVM(this);

            SetSheetLevel1();
            RegisterForMessages();
        }

        #endregion //Constructor

        #region Message

        private void RegisterForMessages()
        {

        }

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion //Message

        #region PublicProperties

        public ISettingsWorkspaceVM CurrentSheet
        {
            get
            {
                return _currentSheet;
            }

            set
            {
                if (value == _currentSheet)
                    return;
                _currentSheet = value;
                        
                OnPropertyChanged("CurrentSheet");
            }
        }
                
        public override string DisplayName
        {
            get
            {
                return _displayName;
            }

            set
            {
                if (value == _displayName)
                    return;

                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        #endregion //PublicProperties

        #region Commands

        public ICommand BackCommand
        {
            get
            {
                return _backCommand ?? (_backCommand = new RelayCommand(param =>
                {
                    GoBack();
                }));
            }
        }

        public ICommand HomeCommand
        {
            get
            {
                return _homeCommand ?? (_homeCommand = new RelayCommand(param =>
                {
                    GoHome();
                }));
            }
        }

        private void GoBack()
        {
            if (_currentSheet is SettingsLevel1VM)
            {
                //leave settings and return back to client view
                ApplicationController.Instance.GoToPreviousViewModel();
            }
            else if (_currentSheet is ISettingsLevel2VM)
            {
                //go back to level 1
                SetSheetLevel1();
            }
            else if (_currentSheet is ISettingsLevel3VM)
            {
                if (this.GoBackConfirmation())
                    GoBackToSheetLevel2();
                else
                    CurrentSheet.SaveSettingsSheet();
            }
        }

        private void GoHome()
        {
            if (this.GoBackConfirmation())
                ApplicationController.Instance.GoToHomeViewModel();
            else
            {
                CurrentSheet.SaveSettingsSheet();
                ApplicationController.Instance.GoToHomeViewModel();
            }
        }

        private void SetSheetLevel1()
        {
            if (_currentSheet is SettingsLevel1VM)
                return;

            CurrentSheet = _level1Sheet;
            DisplayName = ((ViewModelBase)CurrentSheet).DisplayName;
            _currentLevel2 = null;
            _currentLevel3 = null;
        }

        private void GoBackToSheetLevel2()
        {
            if (_currentSheet is ISettingsLevel3VM)
            {
                if (_currentSheet is IDisposable)
                    ((IDisposable)_currentSheet).Dispose();

                if (_currentLevel2 is ISettingsWorkspaceVM)
                {
                    DisplayName = _level1Sheet.DisplayName;
                    CurrentSheet = _currentLevel2 as ISettingsWorkspaceVM;
                    _currentLevel3 = null;
                }
                else //should not happen
                {
                    SetSheetLevel1();
                }
            }
        }

        public void OnLevel2SheetSelected(SettingsLevel2 sheetType)
        {
            if (_level2Sheets[sheetType] is ISettingsWorkspaceVM)
            {
                DisplayName = _level1Sheet.DisplayName;
                CurrentSheet = _level2Sheets[sheetType] as ISettingsWorkspaceVM;
                _currentLevel2 = _level2Sheets[sheetType];
            }
        }
        
        public void OnLevel3SheetSelected(SettingsLevel3 sheetType)
        {            
            ISettingsWorkspaceVM sheet = null;

            switch (sheetType)
            {
                case SettingsLevel3.PHYSIOS:
                    sheet = new ManagePhysioVM(this);
                    break;
                case SettingsLevel3.CLINICS:
                    sheet = new ManageClinicVM(this);
                    break;
                case SettingsLevel3.INJURIES:
                    sheet = new ManageInjuryVM(this);
                    break;
                case SettingsLevel3.COMPANY:
                    sheet = new ManageCompanyVM(this);
                    break;
                case SettingsLevel3.PATIENT_FIELD:
                    sheet = new ManagePatientFieldVM(this);
                    break;
                case SettingsLevel3.TRAIN_DEFAULTS:
                    sheet = new ManageTrainDefaultVM(this);
                    break;
                case SettingsLevel3.DISPLAY_RESULT:
                    sheet = new ManageDisplayResultsVM(this);
                    break;
                case SettingsLevel3.FORMULA:
                    sheet = new ManageFormulaVM(this);
                    break;
                case SettingsLevel3.EQUIP:
                    sheet = new ManageEquipVM(this);
                    break;
                case SettingsLevel3.EXERCISE:
                    sheet = new ManageExerciseVM(this);
                    break;
                case SettingsLevel3.CARDIO_TEST:
                    sheet = new ManageCardioTestVM(this);
                    break;
                case SettingsLevel3.MANUAL_TEST:
                    sheet = new ManageExtraTestVM(this);
                    break;
                case SettingsLevel3.LANG:
                    sheet = new ManageLanguageVM(this);
                    break;
                case SettingsLevel3.DATE_TIME:
                    sheet = new ManageDateTimeVM(this);
                    break;
                case SettingsLevel3.UNITS:
                    sheet = new ManageUnitsVM(this);
                    break;
                case SettingsLevel3.FILE_LOCATION:
                    sheet = new ManageFileLocationVM(this);
                    break;
                case SettingsLevel3.CC_READERS:
                    sheet = new ManageCCReadersVM(this);
                    break;
                case SettingsLevel3.CC_CONTENT:
                    sheet = new ManageCCContentVM(this);
                    break;
                case SettingsLevel3.CC_FORMAT:
                    sheet = new ManageCCEraseVM(this);
                    break;
                case SettingsLevel3.CC_DIAGNOSE:
                    sheet = new ManageCCDiagnoseVM(this);
                    break;
                case SettingsLevel3.DB_AUTO_BACKUP:
                    sheet = new ManageDBAutoBackupVM(this);
                    break;
                case SettingsLevel3.DB_LOCATION:
                    sheet = new ManageDBLocationVM(this);
                    break;
                case SettingsLevel3.DB_INFO:
                    sheet = new ManageDBInfoVM(this);
                    break;
                case SettingsLevel3.DB_BACKUP:
                    sheet = new ManageDBBackupVM(this);
                    break;
                case SettingsLevel3.DB_RESTORE:
                    sheet = new ManageDBRestoreVM(this);
                    break;
                case SettingsLevel3.DB_DIAGNOSE:
                    sheet = new ManageDBDiagnoseVM(this);
                    break;
                case SettingsLevel3.IMPORT_PATIENTS:
                    sheet = new ManageImportPatientsVM(this);
                    break;
                default:
                    break;
            }

            if (sheet == null)
                return;

            if (sheet.IsVMOk)
            {
                DisplayName = ((ViewModelBase)CurrentSheet).DisplayName;
                CurrentSheet = sheet;
                _currentLevel3 = CurrentSheet as ISettingsLevel3VM;
            }
            else
            {
                InformUserOfError(sheet.LastVMError);
                if (sheet is IDisposable)
                    ((IDisposable)sheet).Dispose();
            }
        }

        public void OnLevel3SheetCancelled()
        {
            GoBackToSheetLevel2();
        }

        public void OnLanguageChanged()
        {
            if (!(_currentSheet is ManageLanguageVM))
                return;

            if (_currentSheet is IDisposable)
                ((IDisposable)_currentSheet).Dispose();

            ApplicationController.Instance.GoToHomeViewModel();
        }

        private bool GoBackConfirmation()
        {
            if (this.CurrentSheet.SavePending)
            {
                DialogQuestion dialog = new DialogQuestion(
                    DialogEnums.DialogQuestionType.SAVE_EDITS,
                    Strings.Misc_Yes,
                    Strings.Misc_No);

                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", dialog);

                if (dialog.Result == DialogQuestionResult.BUTTON2)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return true;
        }

        private void InformUserOfError(ErrorCodeApp errorCode)
        {
            GeneralStatusViewModel dialog = new GeneralStatusViewModel(
                Strings.ErrENT_Error,
                StringLibrary.GetErrorCodeAppString(errorCode));
            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", dialog);
        }

        #endregion //Commands

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        Messenger.Unregister(this);

                        if(_level2Sheets != null && _level2Sheets.Values != null)
                        {
                            foreach(var sheet in _level2Sheets.Values)
                            {
                                if(sheet is IDisposable)
                                    ((IDisposable)sheet).Dispose();
                            }
                        }

                        if (_level1Sheet != null)
                            ((IDisposable)_level1Sheet).Dispose();

                        if (_currentLevel3 is IDisposable)
                            ((IDisposable)_currentLevel3).Dispose();
                    }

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

        #endregion //Dispose
    }
}
