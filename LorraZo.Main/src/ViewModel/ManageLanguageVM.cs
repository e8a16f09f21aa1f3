/*
 * Lets the user pick the application's display language from a fixed set of six and applies it on
 * save. The constructor reads the current culture code from the application properties and
 * preselects the matching option. Changing the selection sets a pending flag that enables the save
 * command. Saving stores the new culture code and switches the thread and resource cultures. When
 * a local MySQL server is present and its settings initialise, it also swaps the translated
 * content of the local database tables, and then it notifies the parent settings view model.
 * Cancelling only asks the parent to leave this sheet.
 */
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.Business;
using LorraZo.Model;
using System;
using LorraZo.DataAccess.Repositories;
using LorraZo.DBHelper;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageLanguageVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        SettingsViewModel _parent;

        bool _savePending;

        List<OptionLanguage> _languageOptions = null;
        OptionLanguage _selectedLanguage = null;
        
        RelayCommand _saveLanguageCommand;
        RelayCommand _cancelLanguageCommand;
        
        bool disposed;

        #region CONSTRUCTOR

        public ManageLanguageVM(SettingsViewModel parent)
        {
            _parent = parent;

            _savePending = false;

            _languageOptions = InitialiseLanguageOptions();
            // When no language is stored, the code "en" is used; LanguageCode.Convert turns the
            // code into an enum value, which is then looked up among the six options.
            string language = (App.Current.Properties.Contains(AppProperty.LANGUAGE)) ? (string)App.Current.Properties[AppProperty.LANGUAGE] : "en";
            LanguageEnum currentlanguage = LanguageCode.Convert(language);
            // If the converted value is not one of the six options, the lookup yields null and
            // SelectedLanguageValue falls back to ENGLISH, so a save would switch to that
            // language.
            _selectedLanguage = GetSelectedLanguage(_languageOptions, currentlanguage);

            IsVMOk = true;
        }

        #endregion

        #region GLOBAL METHODS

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

        #endregion GLOBAL METHODS

        #region SCREEN METHODS

        /// <summary>
        /// The order here is the order the user sees. Each entry pairs a display string from
        /// StringLibrary with its enum value, and the list is built again only when the field is
        /// null.
        /// </summary>
        List<OptionLanguage> InitialiseLanguageOptions()
        {
            List<OptionLanguage> options = new List<OptionLanguage>();
            LanguageEnum lang;

            lang = LanguageEnum.ENGLISH;
            options.Add(new OptionLanguage(StringLibrary.GetLanguageString(lang), lang));
            lang = LanguageEnum.ENGLISH_US;
            options.Add(new OptionLanguage(StringLibrary.GetLanguageString(lang), lang));
            lang = LanguageEnum.HUNGARIAN;
	        options.Add(new OptionLanguage(StringLibrary.GetLanguageString(lang), lang));
            lang = LanguageEnum.GERMAN;
            options.Add(new OptionLanguage(StringLibrary.GetLanguageString(lang), lang));
            lang = LanguageEnum.ITALIAN;
            options.Add(new OptionLanguage(StringLibrary.GetLanguageString(lang), lang));
            lang = LanguageEnum.FRENCH;
            options.Add(new OptionLanguage(StringLibrary.GetLanguageString(lang), lang));

            return options;

        }

        #region PROPERTIES

        public List<OptionLanguage> LanguageOptions
        {
            get
            {
                if (_languageOptions == null)
                {
                    _languageOptions = InitialiseLanguageOptions();
                }
                return _languageOptions;
            }
        }

        public OptionLanguage SelectedLanguage
        {
            get
            {
                return _selectedLanguage;
            }
            set
            {
                // A null from the binding is ignored, so an existing selection can't be cleared;
                // setting the option that is already selected leaves the pending flag untouched.
                if (value != null)
                {
                    if (value != _selectedLanguage)
                    {
                        _selectedLanguage = value;
                        _savePending = true;

                        OnPropertyChanged("SelectedLanguage");
                    }
                }
            }
        }

        /// <summary>
        /// Falls back to ENGLISH when nothing is selected, for example when the stored culture
        /// matched none of the options.
        /// </summary>
        public LanguageEnum SelectedLanguageValue
        {
            get
            {
                if (SelectedLanguage != null)
                {
                    return SelectedLanguage.Value;
                }
                else
                {
                    return LanguageEnum.ENGLISH;
                }
            }
        }

        /// <summary>
        /// Matches by enum value and returns the object held in options itself, so the bound list
        /// can recognise it as its selected item; if values repeat, the first match wins.
        /// </summary>
        OptionLanguage GetSelectedLanguage(List<OptionLanguage> options, LanguageEnum val)
        {
            if (options != null)
            {
                return options.Where(o => o.Value == val).FirstOrDefault();
            }
            else
            {
                return null;
            }
        }

        #endregion PROPERTIES

        #region DEPENDNECY PROPERTIES

        #endregion DEPENDNECY PROPERTIES
        
        #region DISPLAY PROPERTIES

        /// <summary>
        /// Returns the DisplayName to use on WorkspaceViewModel Title.
        /// This can/should be bound/set when constructed
        /// </summary>
        public override string DisplayName { get { return StringResource.Strings.Button_Language; } }

        #endregion DISPLAY PROPERTIES

        #region SAVE COMMAND
        
        public ICommand SaveLanguageCommand
        {
            get
            {
                if (_saveLanguageCommand == null)
                {
                    // The can-execute delegate reads the pending flag, so the command is enabled
                    // only after the selection changes and is disabled again after a save that
                    // completes.
                    _saveLanguageCommand = new RelayCommand(param => SaveLanguage(), param => CanSaveLanguage);
                }

                return _saveLanguageCommand;
            }
        }


        #endregion SAVE COMMAND

        #region CANCEL COMMAND

        public ICommand CancelLanguageCommand
        {
            get
            {
                if (_cancelLanguageCommand == null)
                {
                    _cancelLanguageCommand = new RelayCommand(param => CancelLanguage());
                }

                return _cancelLanguageCommand;
            }
        }

        #endregion CANCEL COMMAND
        
        #region DATA HANDLING

        private bool CanSaveLanguage
        {
            get
            {
                return _savePending;
            }
        }

        private void SaveLanguage()
        {
            try
            {
                LanguageEnum newLanguage = SelectedLanguageValue;

                // Converts back to a culture code, which is the form the constructor reads from
                // the application properties the next time this sheet is created.
                string culture = LanguageCode.Convert(newLanguage);
                App.Current.Properties[AppProperty.LANGUAGE] = culture;

                // Set the UI culture and the culture for the current thread, so that the
                // correct language string is displayed
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);

                // Set the culture for strings.ResourceManager, so that the string retrieved use the selected culture
                StringResource.Strings.Culture = new System.Globalization.CultureInfo(culture);

                ErrorLogFile.LogDate("NEW APP LANGUAGE: " + culture);

                //if mysql is installed locally then change language in local db and re-display to show new table content
                if (MySqlHelpers.IsMySqlServerInstalledLocally() == true)
                {
                    //only update if local DB is correctly installed
                    if (InitialiseLocalDatabase() == true)
                    {
                        if (UpdateDBLanguage(newLanguage) == false)
                        {
                            return;
                        }
                    }
                        
                    ErrorLogFile.LogDate("NEW DB LANGUAGE: " + LanguageCode.Convert(newLanguage));
                }
                                
                // Reached only if nothing above threw and any local database update succeeded. An exception is logged by the catch below
                // and leaves the pending flag set, so the save stays available for another try.
                _savePending = false;

                //parent needs to know pending save is cleared
                _parent.OnLanguageChanged();
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
            }
        }

        void CancelLanguage()
        {
            //go back to Main Settings screen
            _parent.OnLevel3SheetCancelled();
        }

        /// <summary>
        /// Returns true only when local settings exist, pass IsDBSettingsValid, and the
        /// init-and-test call reports ErrorCodeApp.NONE; any earlier failure returns false without
        /// initialising.
        /// </summary>
        private bool InitialiseLocalDatabase()
        {
            //get local settings
            DBSettings settings = MySqlHelpers.GetLocalLorrazoDBSettings();
            if (settings == null)
            {
                return false;
            }

            //verify local settings ok
            string error = "";
            if (MySqlHelpers.IsDBSettingsValid(settings, ref error) == false)
            {
                return false;
            }

            //init local db
            ErrorCodeApp err = MySqlHelpers.InitAndTestLocalDBSettings(settings);
            return (err == ErrorCodeApp.NONE);
        }

        /// <summary>
        /// For machine, exercise, cardio test and extra test content, the live table is first
        /// copied back into the language store under the outgoing language, and only then are the
        /// rows for the new language loaded over it. Quantity and template test content is only
        /// loaded, with no backup step. When the stored language already matches, nothing changes
        /// and the method returns true. Otherwise every change, including the new user-setting
        /// language, is committed together by one SaveLocalUowAndInformUser call, and false means
        /// that commit failed.
        /// </summary>
        private bool UpdateDBLanguage(LanguageEnum newLanguage)
        {
            using (UnitOfWorkLocal _uow = new UnitOfWorkLocal())
            {
                // The outgoing language is taken from the local database's user settings, not from
                // the application property, so the database's own value decides which language the
                // current content is backed up under.
                LanguageEnum fromLanguage = _uow.UserSettings.GetLanguage();
                if (fromLanguage != newLanguage)
                {
                    _uow.DBLangs.BackupMachineToLangTable(fromLanguage);
                    _uow.DBLangs.MoveLangTableToMachine(newLanguage);

                    _uow.DBLangs.BackupExerciseToLangTable(fromLanguage);
                    _uow.DBLangs.MoveLangTableToExercise(newLanguage);

                    _uow.DBLangs.BackupCardioTestToLangTable(fromLanguage);
                    _uow.DBLangs.MoveLangTableToCardioTest(newLanguage);

                    _uow.DBLangs.BackupExtraTestToLangTable(fromLanguage);
                    _uow.DBLangs.MoveLangTableToExtraTest(newLanguage);

                    _uow.DBLangs.MoveLangTableToQuantity(newLanguage);

                    _uow.DBLangs.MoveLangTableToTemplateTest(newLanguage);

                    _uow.UserSettings.SetLanguage(newLanguage);
                    if (ApplicationController.Instance.SaveLocalUowAndInformUser(_uow) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion DATA HANDLING

        #endregion SCREEN METHODS

        #region ISettingsWorkspaceVM Members

        /// <summary>
        /// Lets the settings host ask whether this sheet has an unsaved change; it is the same flag
        /// that drives the save command.
        /// </summary>
        public bool SavePending
        {
            get
            {
                return _savePending;
            }
        }

        /// <summary>
        /// Runs the same path as the save command, including the culture switch and the parent
        /// notification, even when nothing is pending.
        /// </summary>
        public void SaveSettingsSheet()
        {
            SaveLanguage();
        }

        #endregion ISettingsWorkspaceVM Members

        #region IValidateableVM Members

        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }

        #endregion IValidateableVM Members

        #region DISPOSE

        /// <summary>
        /// The disposed flag turns repeated calls into no-ops. Base disposal runs in the finally
        /// block, so it happens even if unregistering throws, and such an exception is only logged.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        //unregister ALL messages
                        UnregisterMessages();
                    }
                    // Indicate that the instance has been disposed.
                    this.disposed = true;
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
        #endregion DISPOSE
    }
}
