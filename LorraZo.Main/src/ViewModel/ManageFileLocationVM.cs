/*
 * Backs the file-locations settings sheet: one unit of work, created at construction, loads the
 * test-report folders and the training-report folders into two observable lists and reads the log
 * path from the system settings. Adding, editing or deleting a folder goes through a folder
 * browser and a duplicate check against the list of the same type. Each change is staged in that
 * unit of work and sets a pending flag. Save commits the unit of work through the application
 * controller, closes the sheet through the parent, then points logging at the chosen folder.
 * Dispose unregisters messages and releases the unit of work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Controller;
using LorraZo.StringResource;

using System.Windows;
using System.Windows.Forms;
using System.IO;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// ViewModel which manages custom settings in the user interface.
    /// </summary>
    public class ManageFileLocationVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region Private vars

        /// <summary>
        /// Parent settings view model; both Save and Cancel close this sheet through its
        /// OnLevel3SheetCancelled handler.
        /// </summary>
        private SettingsViewModel            _parent;
        /// <summary>
        /// Owned by this view model from construction until Dispose. Inserts, deletes and the
        /// log-path setting are staged here and are only stored when SaveFileLocation commits it.
        /// </summary>
        protected UnitOfWork                 _UoW = null;

        /// <summary>
        /// Set by every add, delete or log-path change and by OnFileLocationSavePending. It is the
        /// can-execute condition of the Save command and is cleared only after a successful commit.
        /// </summary>
        bool                                 _savePending;

        ObservableCollection<FileLocationViewModel> _testReportDirs;
        /// <summary>
        /// Starting folder for the next test-report browse. It begins at the common application
        /// data folder and then follows the last folder added.
        /// </summary>
        string                               _currentTestReportDir;

        ObservableCollection<FileLocationViewModel> _trainingReportDirs;
        string                               _currentTrainingReportDir;

        /// <summary>
        /// Mirrors the LOG_FILE_PATH system setting; the LogFileDir setter writes every change back
        /// into the unit of work.
        /// </summary>
        string                               _logFileDir;

        RelayCommand _addTestReportCommand;
        RelayCommand _addTrainingReportCommand;
        RelayCommand _editLogFileCommand;

       /// <summary>
       /// All five commands are created lazily on first access to their property and then reused.
       /// </summary>
       RelayCommand                          _saveFileLocationCommand;
       RelayCommand                          _cancelFileLocationCommand;

       /// <summary>
        /// Track whether Dispose has been called.
       /// </summary>
       bool disposed = false;
        #endregion

        #region CTOR/DTOR

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="parent"></param>
       public ManageFileLocationVM(SettingsViewModel parent)
       {
           _parent = parent;
            
           // Must exist before the repository queries below, because both lists and the log path
           // are read through it.
           _UoW = new UnitOfWork();
           _savePending = false;

           // get all directories with Test Reports tagged
           List<FileLocation> fileDirs = _UoW.FileLocations.GetFileLocationsOfType((int)FileLocationType.TEST_REPORT);
           _testReportDirs = new ObservableCollection<FileLocationViewModel>();
           // A null result from the repository leaves the list empty instead of failing in the
           // loop.
           if (fileDirs != null)
           {
               foreach (FileLocation fileDir in fileDirs)
               {
                   FileLocationViewModel flvm = new FileLocationViewModel(this, fileDir);
                   if (flvm != null)
                        _testReportDirs.Add(flvm);
               }
           }

           // The browse start is not taken from the stored folders; it always begins at the common
           // application data folder.
           _currentTestReportDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

           // get all directories with Training Reports tagged
           fileDirs = _UoW.FileLocations.GetFileLocationsOfType((int)FileLocationType.TRAINING_REPORT);
           _trainingReportDirs = new ObservableCollection<FileLocationViewModel>();
           if (fileDirs != null)
           {
               foreach (FileLocation fileDir in fileDirs)
               {
                   FileLocationViewModel flvm = new FileLocationViewModel(this, fileDir);
                   if (flvm != null)
                       _trainingReportDirs.Add(flvm);
               }
           }

           _currentTrainingReportDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

           // Only read here. Logging itself is switched only after a save, not on load.
           _logFileDir = _UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);

           // Set unconditionally once loading finishes. An exception in the steps above would
           // propagate out of the constructor instead.
           IsVMOk = true;
       }

       /// <summary>
       /// Register for messages.
       /// </summary>
       private void RegisterForMessages()
       {
       }

        /// <summary>
        /// Unregister messenger.
        /// </summary>
       public void UnregisterMessages()
        {
           // Removes every messenger subscription of this instance; Dispose calls this.
           Messenger.Unregister(this);
        }

        /// <summary>
        /// ReRegister messenger.
        /// </summary>
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
        #endregion

        #region View Properties

       public ObservableCollection<FileLocationViewModel> TestReportDirs
       {
           get { return _testReportDirs; }
       }
        /// <summary>
        /// Computed on each read, so nothing raises a notification for it automatically. Every
        /// change to _testReportDirs raises OnPropertyChanged("ContainsTestReports") by hand.
        /// </summary>
        public bool ContainsTestReports
        {
            get { return _testReportDirs.Count > 0; }
        }

       public ObservableCollection<FileLocationViewModel> TrainingReportDirs
       {
           get { return _trainingReportDirs; }
       }
        /// <summary>
        /// Same rule as ContainsTestReports: each change to _trainingReportDirs raises its
        /// notification explicitly.
        /// </summary>
        public bool ContainsTrainingReports
        {
            get { return _trainingReportDirs.Count > 0; }
        }

       public string LogFileDir
       {
           set
           {
               // The equality guard keeps an unchanged value from marking the sheet dirty or
               // staging a needless setting write.
               if (value == _logFileDir)
                   return;

               _logFileDir = value;
               // Staged only; the setting is stored when the unit of work is committed in
               // SaveFileLocation.
               _UoW.SystemSettings.SetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH, _logFileDir);
               _savePending = true;
               OnPropertyChanged("LogFileDir");
           }
           get
           {
               return _logFileDir;
           }
       }

        /// <summary>
        /// Return the Title. Required by ISettingsWorkspaceVM base class.
        /// </summary>
        public override string DisplayName
        {
            get { return Strings.Button_FileLocations; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Property which gives a Command which handles the Save request
        /// </summary>
        public ICommand SaveFileLocationCommand
        {
            get
            {
                // Built once. The second delegate supplies _savePending as the command's
                // can-execute condition.
                if (_saveFileLocationCommand == null)
                    _saveFileLocationCommand = new RelayCommand(param => this.SaveFileLocation(),
                                                       param => this.CanSaveFileLocation);

                return _saveFileLocationCommand;
            }
        }

        /// <summary>
        /// Property which gives a Command which handles the Cancel request
        /// </summary>
        public ICommand CancelFileLocationCommand
        {
            get
            {
                if (_cancelFileLocationCommand == null)
                    _cancelFileLocationCommand = new RelayCommand(param => this.CancelFileLocation());

                return _cancelFileLocationCommand;
            }
        }

        /// <summary>
        /// Add a Test Report file location.
        /// </summary>
        public ICommand AddTestReportCommand
        {
            get
            {
                if (_addTestReportCommand == null)
                    _addTestReportCommand = new RelayCommand(param => this.AddTestReportLocation());

                return _addTestReportCommand;
            }
        }

        /// <summary>
        /// Add a Training Report file location.
        /// </summary>
        public ICommand AddTrainingReportCommand
        {
            get
            {
                if (_addTrainingReportCommand == null)
                    _addTrainingReportCommand = new RelayCommand(param => this.AddTrainingReportLocation());

                return _addTrainingReportCommand;
            }
        }

        /// <summary>
        /// Edit the location of the Log files
        /// </summary>
        public ICommand EditLogFileCommand
        {
            get
            {
                if (_editLogFileCommand == null)
                    _editLogFileCommand = new RelayCommand(param => this.EditLogFileLocation());

                return _editLogFileCommand;
            }
        }

        /// <summary>
        /// Return flag whether Save can be issued.
        /// </summary>
        bool CanSaveFileLocation
        {
            get
            {
                return _savePending;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Save the File Location.
        /// </summary>
        void SaveFileLocation()
        {
            try
            {
                // When the controller reports failure, the method returns before clearing the
                // flag. The sheet stays open and the changes remain pending, so the user can try
                // again.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                    return;

                _savePending = false;

                // The same close path Cancel uses, reached only after a successful commit.
                _parent.OnLevel3SheetCancelled();

                // Runs after the commit, so logging moves only to a folder that is already stored.
                // It runs even when LogFileDir did not change.
                Logger.InitLogDirectory(LogFileDir);
            }
            catch (Exception Ex)
            {
                // Any exception is logged and swallowed. If it occurs after the commit,
                // _savePending has already been cleared.
                Logger.ErrorLogFile.LogException(Ex);
            }
        }

        /// <summary>
        /// Cancel Save File Location.
        /// </summary>
        void CancelFileLocation()
        {
            // Only closes the sheet. It neither commits nor clears _UoW or _savePending.
            _parent.OnLevel3SheetCancelled();
        }

        /// <summary>
        /// Add a new Test Report location.
        /// </summary>
        void AddTestReportLocation()
        {
            // select a file location
            string selectedPath = SelectNewFolder(_currentTestReportDir, Strings.Label_TestReports);
            // SelectNewFolder returns an empty string when the dialog is dismissed or fails, so
            // this check covers both cases.
            if ((selectedPath == null) || (selectedPath == string.Empty))
                return;

            // The comparison is exact and case-sensitive. For example, "C:\Reports" is flagged
            // again, but "c:\reports" is accepted as a new entry.
            if (FileLocationExists(_testReportDirs, selectedPath) == true)
            {
                GeneralStatusViewModel generalStatusVM = new GeneralStatusViewModel(Strings.TitleStatus_AddTestReportLocation,
                    selectedPath + " " + Strings.Info_alreadyExists + ".");
                // Only a status dialog is requested through the messenger; nothing is inserted and
                // the pending flag is unchanged.
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", generalStatusVM);
                return;
            }

            FileLocation fileLocation = new FileLocation() { Name = selectedPath, DirType = (int)FileLocationType.TEST_REPORT };
            // The insert is staged in the unit of work. The list is updated directly so the new
            // folder shows before it is saved.
            _UoW.FileLocations.Insert(fileLocation);

            FileLocationViewModel flvm = new FileLocationViewModel(this, fileLocation);
            if (flvm != null)
                _testReportDirs.Add(flvm);
            OnPropertyChanged("ContainsTestReports");
            _savePending = true;

            // The next test-report browse starts from this folder.
            _currentTestReportDir = selectedPath;
        }

        /// <summary>
        /// Add a new Training Report location.
        /// </summary>
        void AddTrainingReportLocation()
        {
            // select a file location
            string selectedPath = SelectNewFolder(_currentTrainingReportDir, Strings.Label_TrainingReports);
            if ((selectedPath == null) || (selectedPath == string.Empty))
                return;

            // Same checks as for test reports, but against the training-report list only. The same
            // folder may therefore appear once in each list.
            if (FileLocationExists(_trainingReportDirs, selectedPath) == true)
            {
                GeneralStatusViewModel generalStatusVM = new GeneralStatusViewModel(Strings.TitleStatus_AddTrainingReportLocation,
                    selectedPath + " " + Strings.Info_alreadyExists + ".");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", generalStatusVM);
                return;
            }

            FileLocation fileLocation = new FileLocation() { Name = selectedPath, DirType = (int)FileLocationType.TRAINING_REPORT };
            _UoW.FileLocations.Insert(fileLocation);

            FileLocationViewModel flvm = new FileLocationViewModel(this, fileLocation);
            if (flvm != null)
                _trainingReportDirs.Add(flvm);
            OnPropertyChanged("ContainsTrainingReports");
            _savePending = true;

            // The next training-report browse starts from this folder.
            _currentTrainingReportDir = selectedPath;
        }

        /// <summary>
        /// Edit the Log file location.
        /// </summary>
        void EditLogFileLocation()
        {
            // select a file location
            string selectedPath = SelectNewFolder(LogFileDir, Strings.Label_LogFiles);
            if ((selectedPath == null) || (selectedPath == string.Empty))
                return;

            // Goes through the property setter, so the same-value guard, the staged setting write,
            // the pending flag and the change notification all apply.
            LogFileDir = selectedPath;
        }

        /// <summary>
        /// Edit a FileLocation.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public string OnFileLocationEditRequest(FileLocationViewModel item)
        {
            // Returns the new folder, or an empty string on dismissal, duplicate or error. It
            // changes neither the item nor the unit of work; the caller decides what to do with
            // the result.
            try
            {
                // selection of Messages
                string typeMessage = "";
                // The item's DirType selects the dialog caption. Any other type leaves the caption
                // empty.
                switch (item.DirType)
                {
                    case FileLocationType.TEST_REPORT:
                        typeMessage = Strings.Label_TestReports;
                        break;
                    case FileLocationType.TRAINING_REPORT:
                        typeMessage = Strings.Label_TrainingReports;
                        break;
                }

                // select a file location
                string selectedPath = SelectNewFolder(item.Name, typeMessage);
                if ((selectedPath == null) || (selectedPath == string.Empty))
                    return "";

                bool exists = false;
                string statusMessage = "";
                // Duplicates are checked only within the list of the item's own type. The item's
                // current name counts too, so choosing its unchanged folder shows the
                // already-exists warning and returns an empty string.
                switch (item.DirType)
                {
                    case FileLocationType.TEST_REPORT:
                        exists = FileLocationExists(_testReportDirs, selectedPath);
                        statusMessage = Strings.TitleStatus_AddTestReportLocation;
                        break;
                    case FileLocationType.TRAINING_REPORT:
                        exists = FileLocationExists(_trainingReportDirs, selectedPath);
                        statusMessage = Strings.TitleStatus_AddTrainingReportLocation;
                        break;
                }

                // For a DirType not handled above, exists stays false and the chosen path is
                // returned without any check.
                if (exists == true)
                {
                    GeneralStatusViewModel generalStatusVM = new GeneralStatusViewModel(statusMessage,
                        selectedPath + " " + Strings.Info_alreadyExists + ".");
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", generalStatusVM);
                    return "";
                }

                return selectedPath;
            }
            catch (Exception Ex)
            {
                Logger.ErrorLogFile.LogException(Ex);
                return "";
            }
        }

        /// <summary>
        /// Delete a file location.
        /// </summary>
        /// <param name="item"></param>
        public void OnFileLocationDeleteRequest(FileLocationViewModel item)
        {
            // A null item is ignored without logging.
            if (item == null)
                return;

            try
            {
                // Staged before the list changes. If Delete throws, the list and the pending flag
                // stay as they were.
                _UoW.FileLocations.Delete(item.DBFileLocation);
                // For a DirType not handled here, the delete is still staged but no list changes.
                switch (item.DirType)
                {
                    case FileLocationType.TEST_REPORT:
                        _testReportDirs.Remove(item);
                        OnPropertyChanged("ContainsTestReports");
                        break;
                    case FileLocationType.TRAINING_REPORT:
                        _trainingReportDirs.Remove(item);
                        OnPropertyChanged("ContainsTrainingReports");
                        break;
                }
                
                _savePending = true;
            }
            catch (Exception Ex)
            {
                Logger.ErrorLogFile.LogException(Ex);
            }
        }

        /// <summary>
        /// Signal that Save is pending.
        /// </summary>
        public void OnFileLocationSavePending()
        {
            // Lets callers outside this class mark changes that do not pass through the methods
            // here.
            _savePending = true;
        }

        /// <summary>
        /// Returns whether a specified path exists in the specified collection.
        /// </summary>
        /// <param name="fileLocations"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        bool FileLocationExists(ObservableCollection<FileLocationViewModel> fileLocations, string name)
        {
            // A null collection counts as "not present", so a duplicate check on it always allows
            // the path.
            if (fileLocations == null)
                return false;

            foreach (FileLocationViewModel currFL in fileLocations)
            {
                // Compared with ==, an ordinal case-sensitive match; trailing separators or case
                // differences count as different folders.
                if (currFL.Name == name)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Browse for new folder
        /// </summary>
        /// <returns></returns>
        string SelectNewFolder(string selectedPath, string title)
        {
            try
            {
                using (FolderBrowserDialog fbDialog = new FolderBrowserDialog())
                {
                    // Set the help text description for the FolderBrowserDialog.
                    fbDialog.Description = title;
                    // Preselects the given folder so the browse opens there.
                    fbDialog.SelectedPath = selectedPath;

                    DialogResult dResult = fbDialog.ShowDialog();
                    // Any result other than OK returns an empty string, which callers treat as
                    // "nothing chosen".
                    if (dResult == DialogResult.OK)
                    {
                        return fbDialog.SelectedPath;
                    }
                    return "";
                }
            }
            catch (Exception Ex)
            {
                // Errors are logged and also return an empty string, so callers cannot tell them
                // apart from a dismissed dialog.
                Logger.ErrorLogFile.LogException(Ex);
                return "";
            }
        }
        #endregion

        #region ISettingsWorkspaceVM Members

        /// <summary>
        /// Return flag which indicates whether a Save is due.
        /// </summary>
        public bool SavePending
        {
            get {
                // The same flag that gates the Save command.
                return _savePending;
            }
        }

        /// <summary>
        /// ISettingsWorkspaceVM command, interface implemetation.
        /// </summary>
        public void SaveSettingsSheet()
        {
            // Uses the same path as the Save button, so a successful save also closes the sheet
            // and switches the log folder.
            SaveFileLocation();
        }
        #endregion

        #region ISheetVM Members

        /// <summary>
        /// Return flag indicating whether the VM is valid.
        /// </summary>
        public bool IsVMOk
        {
            // Set to true by the constructor; this class never sets it to false.
            set;
            get;
        }

        /// <summary>
        /// Return code of last VM error.
        /// </summary>
        public ErrorCodeApp LastVMError
        {
            // This class never assigns it.
            set;
            get;
        }
        #endregion

        #region IDispose Members

        /// <summary>
        /// Dispose of the viewModel
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated calls do nothing once disposal has completed.
            if (!this.disposed)
            {
                try
                {
                    // The unit of work and the messenger subscriptions are released only on an
                    // explicit Dispose, not on the finalizer path.
                    if (disposing)
                    {
                        UnregisterMessages();

                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            // Cleared so that a later Dispose call cannot dispose the same unit of
                            // work twice.
                            _UoW = null;
                        }
                    }

                    // Note disposing has been done.
                    disposed = true;
                }
                catch (Exception Ex)
                {
                    // An exception here is logged and swallowed. disposed then stays false, so a
                    // later call tries again.
                    Logger.ErrorLogFile.LogException(Ex);
                }
                finally
                {
                    // In finally, so the base disposal runs even when unregistering or disposing
                    // the unit of work throws.
                    base.Dispose(disposing);
                }
            }
        }
        #endregion // IDisposable Members
    }
}
