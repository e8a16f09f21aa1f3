/*
 * Edits the clinic's contact details and logo on a settings sheet, loading CompanyInfo through its
 * own UnitOfWork and writing it back only when Save runs. The text property setters change the
 * loaded CompanyInfo in place and set a pending flag, which is what enables the save command. Logo
 * work always happens on copies: the stored logo and any file the user picks are copied into a
 * Temp folder under the logo directory under numbered names, and the displayed bitmap is built
 * from that copy. Saving copies the current temp file over the logo-directory file named by
 * CompanyLogo, stores CompanyInfo, commits the unit of work and returns control to the parent
 * sheet. Dispose deletes the Temp folder and disposes the unit of work.
 */
using System;
using System.IO;
using System.Windows.Input;

using Microsoft.Win32;

using System.Windows.Media.Imaging;

using System.Windows;

using LorraZo.Common;
using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;

using LorraZo.Main.ViewModelHelper;

using static LorraZo.Controller.Logger;
using LorraZo.StringResource;

using System.ComponentModel;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageCompanyVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region Fields

        /// <summary>
        /// Settings view model that owns this sheet; both Save and Cancel end by calling its
        /// OnLevel3SheetCancelled.
        /// </summary>
        private SettingsViewModel _parent;

        /// <summary>
        /// Created by this instance and disposed in Dispose; every read here and the final commit
        /// go through it.
        /// </summary>
        protected UnitOfWork _UoW;
        /// <summary>
        /// Set by any property change and by picking or deleting a logo; it is the CanExecute value
        /// of SaveCompanyCommand and is cleared only after a successful commit.
        /// </summary>
        private bool _savePending;

        /// <summary>
        /// Loaded once in the constructor; the property setters write straight into this object,
        /// which SaveCompany hands back to UserSettings.
        /// </summary>
        private CompanyInfo _companyInfo;

        private BitmapImage _iconBitmapImage;
        /// <summary>
        /// Built from the IMAGE_PATH and COMPANY_LOGO_DIR settings joined by a
        /// backslash; saved logo files are written here.
        /// </summary>
        private string _logoImageDir;
        /// <summary>
        /// Working folder for logo copies, always _logoImageDir plus "\Temp"; Dispose deletes it
        /// together with its contents.
        /// </summary>
        private string _tempLogoImageDir;

        /// <summary>
        /// Full path of the temp copy behind the current bitmap, or empty when there is no logo;
        /// SaveCompany copies from this path.
        /// </summary>
        private string _tempIconPath;

        /// <summary>
        /// True after a logo is picked or deleted and not yet saved; only then does SaveCompany
        /// copy a file into the logo directory.
        /// </summary>
        private bool _iconChanged;

        // prefix to overcome Image caching issues
        private int _filePrefix;
        /// <summary>
        /// Base name for every logo file; the chosen file's extension is appended, so a picked
        /// photo.jpg is recorded in CompanyLogo as Logo.jpg.
        /// </summary>
        private readonly string DEFAULT_ICON_FILENAME;

        private bool disposed;

        #endregion // Fields

        #region Constructors
        public ManageCompanyVM(SettingsViewModel parent)
        {
            _parent = parent;

            _UoW = new UnitOfWork();
            _savePending = false;

            _companyInfo = null;

            #region Logos
            // Errors while reading the settings are logged and construction stops with IsVMOk
            // false, leaving no temp folder set up.
            try
            {
                _companyInfo = _UoW.UserSettings.GetCompanyInfo();

                _logoImageDir = _UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.IMAGE_PATH) +
                    @"\" + _UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.COMPANY_LOGO_DIR);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                IsVMOk = false;
                LastVMError = ErrorCodeApp.GEN_EXCEPTION;
                return;
            }

            // For example, a logo directory of Images\Logos gives Images\Logos\Temp.
            _tempLogoImageDir = _logoImageDir + @"\Temp";

            // Create temp directory
            if (!Directory.Exists(_tempLogoImageDir))
            {
                // A failure to create the folder is swallowed here; CopyIconToTempFile checks and
                // tries again before every copy.
                try
                {
                    Directory.CreateDirectory(_tempLogoImageDir);
                }
                catch { }
            }

            DEFAULT_ICON_FILENAME = "Logo";

            // Starts at zero so the first temp copy is numbered 1.
            _filePrefix = 0;

            // An empty CompanyLogo means no logo is stored; otherwise the stored file is copied so
            // the displayed bitmap is read from the temp copy, not from the file a later save
            // overwrites.
            if (_companyInfo.CompanyLogo != String.Empty)
            {
                string srcPath = Path.Combine(_logoImageDir, _companyInfo.CompanyLogo);

                // copy image 
                string extension = Path.GetExtension(srcPath);
                // For example, a stored Logo.png is copied into Temp as 1_Logo.png.
                string filename = DEFAULT_ICON_FILENAME + extension;

                _tempIconPath = CopyIconToTempFile(srcPath, filename);

                _iconBitmapImage = BitmapImageCreation.CreateNewBitmapImage(_tempIconPath);
            }
            else
            {
                _tempIconPath = "";
                _iconBitmapImage = null;
            }
            // Showing the stored logo is not a change, so saving right after opening copies no
            // file.
            _iconChanged = false;
            #endregion // logos

            // True once the constructor gets this far; a settings read error above returns early.
            IsVMOk = true;

        }   // constructor

        private void RegisterForMessages()
        {
        }    // RegisterForMessages()

        public void UnregisterMessages()
        {
            // Removes this instance from Messenger; Dispose calls this on explicit disposal.
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion // Constructors

        #region Presentation Properties

        /// <summary>
        /// Each text property below follows one pattern: an unchanged value returns early without
        /// marking a save or raising PropertyChanged, otherwise the value goes into _companyInfo
        /// and _savePending is set.
        /// </summary>
        public string CompanyName
        {
            get { return _companyInfo.CompanyName; }

            set
            {
                if (value == _companyInfo.CompanyName)
                {
                    return;
                }

                _companyInfo.CompanyName = value;
                _savePending = true;

                OnPropertyChanged("CompanyName");
            }
        }

        public string CompanyStreet
        {
            get { return _companyInfo.CompanyStreet; }

            set
            {
                if (value == _companyInfo.CompanyStreet)
                {
                    return;
                }

                _companyInfo.CompanyStreet = value;
                _savePending = true;

                OnPropertyChanged("CompanyStreet");
            }
        }

        public string CompanyPostcode
        {
            get { return _companyInfo.CompanyPostcode; }

            set
            {
                if (value == _companyInfo.CompanyPostcode)
                {
                    return;
                }

                _companyInfo.CompanyPostcode = value;
                _savePending = true;

                OnPropertyChanged("CompanyPostcode");
            }
        }

        public string CompanyCity
        {
            get { return _companyInfo.CompanyCity; }

            set
            {
                if (value == _companyInfo.CompanyCity)
                {
                    return;
                }

                _companyInfo.CompanyCity = value;
                _savePending = true;

                OnPropertyChanged("CompanyCity");
            }
        }

        public string CompanyCountry
        {
            get { return _companyInfo.CompanyCountry; }

            set
            {
                if (value == _companyInfo.CompanyCountry)
                {
                    return;
                }

                _companyInfo.CompanyCountry = value;
                _savePending = true;

                OnPropertyChanged("CompanyCountry");
            }
        }

        public string CompanyEmail
        {
            get { return _companyInfo.CompanyEmail; }

            set
            {
                if (value == _companyInfo.CompanyEmail)
                {
                    return;
                }

                _companyInfo.CompanyEmail = value;
                _savePending = true;

                OnPropertyChanged("CompanyEmail");
            }
        }

        public string CompanyTelNo
        {
            get { return _companyInfo.CompanyTelNo; }

            set
            {
                if (value == _companyInfo.CompanyTelNo)
                {
                    return;
                }

                _companyInfo.CompanyTelNo = value;
                _savePending = true;

                OnPropertyChanged("CompanyTelNo");
            }
        }

        /// <summary>
        /// True whenever a bitmap is loaded; SaveCompany also requires it before copying a logo
        /// file.
        /// </summary>
        public bool ContainsValidIcon
        {
            get { return _iconBitmapImage != null; }
        }

        /// <summary>
        /// Assigning a different bitmap, including null, marks a save pending and also notifies
        /// ContainsValidIcon, which is derived from this field.
        /// </summary>
        public BitmapImage IconBitmapImage
        {
            get { return _iconBitmapImage; }

            set
            {
                if (value == _iconBitmapImage)
                {
                    return;
                }

                _iconBitmapImage = value;
                _savePending = true;

                OnPropertyChanged("ContainsValidIcon");
                OnPropertyChanged("IconBitmapImage");
            }
        }

        public override string DisplayName
        {
            get
            {
                return Strings.Label_PhysioClinic;
            }
        }

        #endregion // Presentation Properties

        #region Commands

        ICommand _saveCompanyCommand;
        public ICommand SaveCompanyCommand
        {
            get
            {
                // Each command is created on first read and reused; Save's CanExecute reads
                // CanSaveCompany, so it is enabled only while a change is pending.
                if (_saveCompanyCommand == null)
                {
                    _saveCompanyCommand = new RelayCommand(
                        param => SaveCompany(),
                        param => this.CanSaveCompany);
                }
                return _saveCompanyCommand;
            }
        }

        ICommand _cancelCompanyCommand;
        public ICommand CancelCompanyCommand
        {
            get
            {
                if (_cancelCompanyCommand == null)
                {
                    _cancelCompanyCommand = new RelayCommand(
                        param => CancelCompany());
                }
                return _cancelCompanyCommand;
            }
        }

        ICommand _addLogoCommand;
        public ICommand AddLogoCommand
        {
            get
            {
                if (_addLogoCommand == null)
                {
                    _addLogoCommand = new RelayCommand(
                        param => AddLogo());
                }
                return _addLogoCommand;
            }
        }

        ICommand _editLogoCommand;
        public ICommand EditLogoCommand
        {
            get
            {
                if (_editLogoCommand == null)
                {
                    _editLogoCommand = new RelayCommand(
                        param => EditLogo());
                }
                return _editLogoCommand;
            }
        }

        ICommand _deleteLogoCommand;
        public ICommand DeleteLogoCommand
        {
            get
            {
                if (_deleteLogoCommand == null)
                {
                    _deleteLogoCommand = new RelayCommand(
                        param => DeleteLogo());
                }
                return _deleteLogoCommand;
            }
        }

        #endregion // Commands

        #region Private Helpers

        private bool CanSaveCompany
        {
            get
            {
                return _savePending;
            }
        }

        private void SaveCompany()
        {
            // The logo file is copied before CompanyInfo is stored and committed. If
            // SaveUowAndInformUser reports failure, the method returns with the save still pending
            // and the sheet open; an exception is logged and has the same result.
            try
            {
                if (_iconChanged && this.ContainsValidIcon)
                {
                    // work with file names only here

                    // copy file to final location
                    string sourcePath = _tempIconPath;
                    // CompanyLogo holds the unnumbered name, so a temp copy such as 2_Logo.png is
                    // written here as Logo.png, overwriting any earlier file with that name.
                    string destFilename = Path.Combine(_logoImageDir, _companyInfo.CompanyLogo);

                    File.Copy(sourcePath, destFilename, true);
                    _iconChanged = false;
                }
                _UoW.UserSettings.SetCompanyInfo(_companyInfo);

                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                {
                    return;
                }

                _savePending = false;

                // On success the sheet closes through the same parent call that Cancel uses.
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        private void CancelCompany()
        {
            // Cancel commits nothing, though edits already written into the loaded CompanyInfo
            // stay in that object.
            _parent.OnLevel3SheetCancelled();
        }

        private void AddLogo()
        {
            // Add and Edit share the same picker; a newly chosen file replaces whatever logo is
            // currently shown.
            SelectNewImage();
        }

        private void EditLogo()
        {
            SelectNewImage();
        }

        private void DeleteLogo()
        {
            // With CompanyLogo cleared and _iconChanged set, the next save stores an empty logo
            // name; because no bitmap remains, SaveCompany copies no file, and the previous temp
            // copy and stored file are left in place.
            _tempIconPath = "";
            IconBitmapImage = null;

            _companyInfo.CompanyLogo = "";
            _iconChanged = true;

        }

        private void SetIcon(string sourceFile)
        {
            // copy image 
            string extension = Path.GetExtension(sourceFile);
            string filename = DEFAULT_ICON_FILENAME + extension;

            // The picked file is copied into Temp under a new number and the bitmap is rebuilt
            // from that copy, while CompanyLogo receives the unnumbered name that SaveCompany will
            // write to.
            _tempIconPath = CopyIconToTempFile(sourceFile, filename);

            IconBitmapImage = BitmapImageCreation.CreateNewBitmapImage(_tempIconPath);

            // ensure UpdateImage will be updated when save
            _companyInfo.CompanyLogo = filename;
            _iconChanged = true;
        }

        // destFilename does not include complete path
        // returns full file path
        private string CopyIconToTempFile(string sourcePath, string destFilename)
        {
            // When the source is missing the method returns an empty string and copies nothing.
            if (!File.Exists(sourcePath))
            {
                return "";
            }

            // change temp file name - but keep extension
            _filePrefix++;
            // The counter is raised before use, so successive calls give 1_Logo.png, 2_Logo.png
            // and so on; each copy gets a new file name even when the base name and extension
            // repeat.
            string filename = _filePrefix + "_" + destFilename;
            string destFilepath = Path.Combine(_tempLogoImageDir, filename);

            // Checked again because the constructor's attempt may have failed or the folder may
            // have been removed since.
            if (!Directory.Exists(_tempLogoImageDir))
            {
                try
                {
                    Directory.CreateDirectory(_tempLogoImageDir);
                }
                catch { }
            }
            File.Copy(sourcePath, destFilepath, true);

            return destFilepath;
        }

        private void SelectNewImage()
        {
            try
            {
                // Starts at C:\ with image filters plus All files. Only a confirmed choice, with
                // ShowDialog returning true rather than false or null, changes the logo; errors
                // from the dialog or the copy are logged.
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.FileName = "logo image"; // Default file name
                dlg.DefaultExt = ".png"; // Default file extension
                dlg.Filter = "Image Files (*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF" +
                    "|All files (*.*)|*.*"; // Filter files by extension

                dlg.CheckFileExists = true;
                dlg.InitialDirectory = @"C:\";
                dlg.Title = Strings.Label_PhysioClinicLogo;

                // Display OpenFileDialog by calling ShowDialog method 
                bool? result = dlg.ShowDialog();

                // Get the selected file name and use it as the new logo
                if (result == true)
                {
                    string sourceFile = dlg.FileName;
                    SetIcon(sourceFile);
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        #endregion // Private Helpers

        #region ISettingsWorkspace Members

        /// <summary>
        /// Lets the settings parent ask whether this sheet has unsaved changes; SaveSettingsSheet
        /// then takes the same path as the Save command.
        /// </summary>
        public bool SavePending
        {
            get
            {
                return _savePending;
            }
        }

        public void SaveSettingsSheet()
        {
            SaveCompany();
        }

        #endregion // ISettingsWorkspaceVM Members

        #region ViewModelBase Members
        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }

        #endregion // ViewModelBase Members

        #region IDisposable Members
        /// <summary>
        /// Runs only once, guarded by disposed. On explicit disposal it unregisters messages,
        /// deletes the Temp folder with all logo copies and disposes the unit of work; a failure
        /// while deleting the folder is logged and does not stop the rest, and base.Dispose runs in
        /// finally even if a step throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();

                        // remove temp directory
                        if (Directory.Exists(_tempLogoImageDir))
                        {
                            try
                            {
                                Directory.Delete(_tempLogoImageDir, true);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogFile.LogException(ex);
                            }
                        }
                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }

                    }

                    disposed = true;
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
        #endregion // IDisposable Members
    }
}
