/*
 * Backs the home screen, where each navigation command builds a new screen view model and passes
 * it to ApplicationController.Instance.SetViewModel. StartupOK starts false and gates every
 * command, so nothing can be opened until it is set true, and the statistics command is never
 * enabled. The physical test and training screens are shown only when their view model reports
 * IsVMOk; otherwise a status dialog request is sent through Messenger instead. Disposal
 * unregisters the page from Messenger.
 */
using System.Windows;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using LorraZo.DataAccess;
using LorraZo.StringResource;
using LorraZo.Business;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class HomePageViewModel : ViewModelBase, IMainPageViewModel
    {
        #region Fields
        private bool _startupOK;

        private RelayCommand _createPatientCommand;
        private RelayCommand _selectPatientCommand;
        private RelayCommand _physicalTestCommand;
        private RelayCommand _trainingCommand;
        private RelayCommand _settingsCommand;
        private RelayCommand _statisticsCommand;
        #endregion

        #region Constructor
        public HomePageViewModel()
        {
            _startupOK = false;

        }

        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        /// <summary>
        /// RegisterForMessages has an empty body, so re-registering after UnregisterMessages adds
        /// no subscriptions.
        /// </summary>
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
        #endregion

        #region Public Properties
        public override string DisplayName
        {
            get { return Strings.LorraZo_Title; }
        }

        public bool StartupOK
        {
            get { return _startupOK; }
            set
            {
                // Equal values return early, so PropertyChanged fires only on a real change. WPF
                // bindings re-read the flag, and re-evaluate the commands that depend on it, only
                // after that event.
                if (value == _startupOK)
                {
                    return;
                }
                _startupOK = value;

                OnPropertyChanged("StartupOK");
            }
        }

        #endregion

        #region Commands
        public ICommand CreatePatientCommand
        {
            get
            {
                // Each command is created on first access and cached, so every binding shares one
                // instance. The same pattern repeats for each command below.
                if (_createPatientCommand == null)
                {
                    _createPatientCommand = new RelayCommand(param => CreatePatient(),
                                                             param => CanCreatePatient);
                }
                return _createPatientCommand;
            }
        }

        public ICommand SelectPatientCommand
        {
            get
            {
                if (_selectPatientCommand == null)
                {
                    _selectPatientCommand = new RelayCommand(param => SelectPatient(),
                                                             param => CanSelectPatient);
                }
                return _selectPatientCommand;
            }
        }

        public ICommand PhysicalTestCommand
        {
            get
            {
                if (_physicalTestCommand == null)
                {
                    _physicalTestCommand = new RelayCommand(param => PhysicalTest(),
                                                            param => CanPhysicalTest);
                }
                return _physicalTestCommand;
            }
        }

        public ICommand TrainingCommand
        {
            get
            {
                if (_trainingCommand == null)
                {
                    _trainingCommand = new RelayCommand(param => Training(),
                                                        param => CanTraining);
                }
                return _trainingCommand;
            }
        }

        public ICommand SettingsCommand
        {
            get
            {
                if (_settingsCommand == null)
                {
                    _settingsCommand = new RelayCommand(param => Settings(),
                                                        param => CanSettings);
                }
                return _settingsCommand;
            }
        }

        public ICommand StatisticsCommand
        {
            get
            {
                if (_statisticsCommand == null)
                {
                    _statisticsCommand = new RelayCommand(param => Statistics(),
                                                        param => CanStatistics);
                }
                return _statisticsCommand;
            }
        }
        #endregion

        #region Create Patient Command

        private bool CanCreatePatient
        {
            get { return StartupOK; }
        }

        /// <summary>
        /// Each execution builds a fresh view model rather than reusing an earlier one.
        /// </summary>
        private void CreatePatient()
        {
            CreatePatientViewModel vmNew = new CreatePatientViewModel();
            ApplicationController.Instance.SetViewModel(vmNew);
        }

        #endregion Create Patient Command

        #region Select Patient Command

        private bool CanSelectPatient
        {
            get { return StartupOK; }
        }

        private void SelectPatient()
        {
            SelectPatientViewModel vmNew = new SelectPatientViewModel();
            ApplicationController.Instance.SetViewModel(vmNew);
        }

        #endregion Select Patient Command

        #region Physical Test Command
        private bool CanPhysicalTest
        {
            get { return StartupOK; }
        }

        private void PhysicalTest()
        {
            PhysicalTestCreationViewModel vmNew = new PhysicalTestCreationViewModel();
            // The screen switches only when the new view model reports it was built correctly. The
            // early return keeps the error dialog from appearing as well.
            if (vmNew.IsVMOk)
            {
                ApplicationController.Instance.SetViewModel(vmNew);
                return;
            }

            //If the VM was not created successfully, give an error.
            GeneralStatusViewModel statusVM = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(vmNew.LastVMError));
            // On failure the home page stays shown, and a GeneralStatusViewModel carrying the
            // generic error title and the text for LastVMError is sent as SHOW_DIALOG_STATUS for
            // whichever colleague handles that message.
            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
        }

        #endregion Physical Test Command

        #region Training Command
        private bool CanTraining
        {
            get { return StartupOK; }
        }

        private void Training()
        {
            TrainingCreationViewModel vmNew = new TrainingCreationViewModel();
            // Uses the same success check and error dialog as PhysicalTest.
            if (vmNew.IsVMOk)
            {
                ApplicationController.Instance.SetViewModel(vmNew);
                return;
            }

            //If the VM was not created successfully, give an error.
            GeneralStatusViewModel statusVM = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(vmNew.LastVMError));
            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
        }

        #endregion Training Command

        #region Settings Command
        private bool CanSettings
        {
            get { return StartupOK; }
        }

        private void Settings()
        {
            SettingsViewModel vmNew = new SettingsViewModel();
            ApplicationController.Instance.SetViewModel(vmNew);
        }

        #endregion Settings Command

        #region Statistics Command
        private bool CanStatistics
        {
            // Always false, so StatisticsCommand stays disabled and Statistics cannot run through
            // the command, even after startup succeeds.
            get { return false; }
        }

        private void Statistics()
        {
            StatisticsViewModel vmNew = new StatisticsViewModel();
            ApplicationController.Instance.SetViewModel(vmNew);
        }


        #endregion Statistics Command

        public ICommand BackCommand
        {
            // The home page returns null for both Back and Home, so anything bound to them gets no
            // command to run.
            get { return null; }
        }

        public ICommand HomeCommand
        {
            get { return null; }
        }

        #region IDisposable Members

        /// <summary>
        /// Set only after cleanup succeeds. A call that threw can therefore be retried, while a
        /// repeat call after success does nothing.
        /// </summary>
        private bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                try
                {
                    // If disposing equals true, dispose all managed 
                    // and unmanaged resources.
                    if (disposing)
                    {
                        // Messenger.Unregister runs only when disposing is true, not on the
                        // finalizer path.
                        UnregisterMessages();
                    }
                    // Note disposing has been done.
                    disposed = true;
                }
                catch (System.Exception ex)
                {
                    // Exceptions are logged and swallowed, so this method does not throw from the
                    // cleanup step. In that case disposed stays false.
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // base.Dispose runs in finally, even when unregistering threw, but only on
                    // calls that got past the disposed check.
                    base.Dispose(disposing);
                }

            }
        }
        #endregion
    }
}
