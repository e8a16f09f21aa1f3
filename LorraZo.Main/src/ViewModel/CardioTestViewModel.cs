/*
 * Wraps one cardio test record for editing in a list owned by ManageCardioTestVM. The name, short
 * name, gym availability and icon setters write straight into the model and report each real
 * change to the parent as a pending save. An icon is never shown from the icon directory itself:
 * the constructor and each new selection copy the image into the temp directory under a numbered
 * name and load the bitmap from that copy. A new selection records the unnumbered file name in
 * IconName. EditMode is only a view flag toggled by the two edit commands.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Model;
using LorraZo.StringResource;
using static LorraZo.Model.Enums;
using Microsoft.Win32;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    public class CardioTestViewModel : ViewModelBase
    {
        /// <summary>
        /// Model record that all data properties read and write directly; the parent learns of
        /// changes only through OnCardioTestSavePending.
        /// </summary>
        private LorraZo.Model.CardioTest _cardioTest;
        private MachineViewModel _machineGroup;

        /// <summary>
        /// Full path of the current temp copy of the icon, or empty when there is no icon or the
        /// source file was missing.
        /// </summary>
        private String _tempIconPath;
        private BitmapImage _iconBitmapImage;
        /// <summary>
        /// False after construction; only SetIcon and DeleteIcon set it to true.
        /// </summary>
        private Boolean _iconChanged;
        private String _cardioTestIconDir;
        private String _tempCardioTestIconDir;

        /// <summary>
        /// Counter prefixed to temp copy names, raised on every copy that actually happens, so the
        /// first copy gets 1.
        /// </summary>
        private int _filePrefix;
        /// <summary>
        /// Base icon file name built from the two ids, e.g. MachineID 12 and ExerciseID 3 give
        /// 00012-00003; the source file's extension is appended to it.
        /// </summary>
        private String DEFAULT_ICON_FILENAME;

        bool _editMode;

        /// <summary>
        /// May be null; OnCardioTestSavePending checks it before forwarding.
        /// </summary>
        protected ManageCardioTestVM _parent;

        #region commands

        RelayCommand _editCardioTestCommand;
        RelayCommand _confirmEditCardioTestCommand;

        RelayCommand _addIconCommand;
        RelayCommand _editIconCommand;
        RelayCommand _deleteIconCommand;

        #endregion //commands

        #region constructor and initialization

        public CardioTestViewModel(ManageCardioTestVM parent, CardioTest cardioTest, MachineViewModel testMachine,
            String cardioTestIconDir, String tempCardioTestIconDir)
        {
            _parent = parent;

            this._cardioTest = cardioTest;
            this._machineGroup = testMachine;

            this._cardioTestIconDir = cardioTestIconDir;
            this._tempCardioTestIconDir = tempCardioTestIconDir;

            DEFAULT_ICON_FILENAME = _cardioTest.MachineID.ToString("D5") + "-" + _cardioTest.ExerciseID.ToString("D5");
            _filePrefix = 0;

            // An existing icon is copied to the temp directory under the base name plus its own
            // extension, e.g. icon.png becomes 1_00012-00003.png, and the bitmap is loaded from
            // that copy rather than from the icon directory.
            if (_cardioTest.Icon != String.Empty)
            {
                var sourceFileName = Path.Combine(_cardioTestIconDir, _cardioTest.Icon);
                var extension = Path.GetExtension(sourceFileName);
                var destFileName = this.DEFAULT_ICON_FILENAME + extension;

                this._tempIconPath = CopyIconToTempFile(sourceFileName, destFileName);
                this._iconBitmapImage = BitmapImageCreation.CreateNewBitmapImage(this._tempIconPath);
            }
            else
            {
                this._tempIconPath = "";
                this._iconBitmapImage = null;
            }

            // Loading the icon that is already stored does not count as a change.
            this._iconChanged = false;

            this._editMode = false;
        }

        #endregion //constructor and initialization

        public CardioTest DBCardioTest
        {
            get { return this._cardioTest; }
        }

        public int ExerciseID
        {
            get { return this._cardioTest.ExerciseID; }
        }

        public int MachineID
        {
            get { return this._cardioTest.MachineID; }
        }

        public MachineViewModel MachineGroup
        {
            get { return this._machineGroup; }
        }

        public String Name
        {
            get { return this._cardioTest.Name; }
            // Writing an equal value returns early, so no pending save is reported; ShortName,
            // IsSelected and IconName follow the same pattern.
            set
            {
                if (value == this._cardioTest.Name)
                    return;

                this._cardioTest.Name = value;
                OnCardioTestSavePending();
                this.OnPropertyChanged("Name");
            }
        }

        public String ShortName
        {
            get { return this._cardioTest.ShortName; }
            set
            {
                if (value == this._cardioTest.ShortName)
                    return;

                this._cardioTest.ShortName = value;
                OnCardioTestSavePending();
                this.OnPropertyChanged("ShortName");
            }
        }

        public String MachineName
        {
            get { return this._machineGroup.MachineName; }
        }

        public Boolean EditMode
        {
            get { return this._editMode; }
            set
            {
                if (value == this._editMode)
                    return;

                this._editMode = value;
                this.OnPropertyChanged("EditMode");
            }
        }

        public Boolean IsSelected
        {
            // InGym is stored as an sbyte: any non-zero value reads as selected, and the setter
            // writes only 1 or 0.
            get { return (this._cardioTest.InGym != 0) ? true : false; }
            set
            {
                var newInGym = (value == true) ? (sbyte)1 : (sbyte)0;

                if (newInGym == this._cardioTest.InGym)
                    return;

                this._cardioTest.InGym = newInGym;
                OnCardioTestSavePending();

                this.OnPropertyChanged("IsSelected");
            }
        }

        public String IconName
        {
            get 
            {
                return this._cardioTest.Icon;
            }
            set
            {
                if (value == this._cardioTest.Icon)
                    return;

                this._cardioTest.Icon = value;
                OnCardioTestSavePending();

                this.OnPropertyChanged("IconName");
            }
        }

        public String TempIconPath
        {
            get { return this._tempIconPath; }
        }

        public BitmapImage IconBitmapImage
        {
            get { return this._iconBitmapImage; }
            // Setting the image also reports a pending save and refreshes ContainsValidIcon, which
            // is derived from it.
            set
            {
                if (value == this._iconBitmapImage)
                    return;

                this._iconBitmapImage = value;
                OnCardioTestSavePending();

                this.OnPropertyChanged("ContainsValidIcon");
                this.OnPropertyChanged("IconBitmapImage");
            }
        }

        public Boolean ContainsValidIcon
        {
            get { return !(this._iconBitmapImage == null); }
        }

        public Boolean IconChanged
        {
            get { return _iconChanged; }
            set
            {
                if (value == this._iconChanged)
                    return;

                this._iconChanged = value;
                this.OnPropertyChanged("IconChanged");
            }
        }


        #region command properties 

        /// <summary>
        /// Each command is created on first read and the same instance is returned after that.
        /// </summary>
        public ICommand EditCardioTestCommand
        {
            get
            {
                if (_editCardioTestCommand == null)
                    _editCardioTestCommand = new RelayCommand(param => this.EditCardioTest());

                return _editCardioTestCommand;
            }
        }

        public ICommand ConfirmEditCardioTestCommand
        {
            get
            {
                if (_confirmEditCardioTestCommand == null)
                    _confirmEditCardioTestCommand = new RelayCommand(param => this.ConfirmEditCardioTest());

                return _confirmEditCardioTestCommand;
            }
        }

        public ICommand AddIconCommand
        {
            get
            {
                if (_addIconCommand == null)
                    _addIconCommand = new RelayCommand(param => AddIcon());
                return _addIconCommand;
            }
        }

        public ICommand EditIconCommand
        {
            get
            {
                if (_editIconCommand == null)
                    _editIconCommand = new RelayCommand(param => EditIcon());
                return _editIconCommand;
            }
        }

        public ICommand DeleteIconCommand
        {
            get
            {
                if (_deleteIconCommand == null)
                    _deleteIconCommand = new RelayCommand(param => DeleteIcon());
                return _deleteIconCommand;
            }
        }

        #endregion //command properties

        #region public and private methods

        /// <summary>
        /// Entering or leaving edit mode only changes the view flag; it neither saves nor reverts
        /// the model.
        /// </summary>
        private void EditCardioTest()
        {
            this.EditMode = true;
        }

        private void ConfirmEditCardioTest()
        {
            this.EditMode = false;
        }

        /// <summary>
        /// Adding and replacing an icon both go through the same file dialog path.
        /// </summary>
        private void AddIcon()
        {
            SelectNewImage();
        }

        private void EditIcon()
        {
            SelectNewImage();
        }

        /// <summary>
        /// Clears the icon in memory only: no file is deleted from either directory, and the image
        /// and name setters each report a pending save.
        /// </summary>
        private void DeleteIcon()
        {
            this._tempIconPath = "";
            this.IconBitmapImage = null;
            this.IconName = "";
            this._iconChanged = true;
        }

        /// <summary>
        /// The model's IconName gets the unprefixed base name with the chosen file's extension,
        /// e.g. bike.jpg gives 00012-00003.jpg, while the temp copy carries the counter prefix.
        /// </summary>
        private void SetIcon(String sourceFile)
        {
            var destFileName = this.DEFAULT_ICON_FILENAME + Path.GetExtension(sourceFile);

            this._tempIconPath = CopyIconToTempFile(sourceFile, destFileName);

            this.IconBitmapImage = BitmapImageCreation.CreateNewBitmapImage(this._tempIconPath);

            this.IconName = destFileName;
            this._iconChanged = true;
        }

        /// <summary>
        /// Returns an empty path without copying when the source does not exist; otherwise it
        /// returns the full temp path and overwrites any file already there.
        /// </summary>
        private String CopyIconToTempFile(String sourcePath, String destFilename)
        {
            if (!File.Exists(sourcePath))
            {
                return "";
            }
            
            // The counter is raised before use, so copies made by one instance get the prefixes
            // 1_, 2_ and so on and never share a name.
            _filePrefix++;
            String destFilenameWithPrefix = this._filePrefix + "_" + destFilename;
            String destPath = Path.Combine(this._tempCardioTestIconDir, destFilenameWithPrefix);

            // A failure to create the directory is ignored here; File.Copy below then throws if
            // the directory is still missing.
            if (!Directory.Exists(this._tempCardioTestIconDir))
            {
                try
                {
                    Directory.CreateDirectory(this._tempCardioTestIconDir);
                }
                catch
                {
                }
            }

            File.Copy(sourcePath, destPath, true);

            return destPath;
        }

        /// <summary>
        /// Exceptions from the dialog, the copy or the bitmap load are logged and not rethrown. If
        /// only the bitmap load throws, _tempIconPath already points to the new copy while the
        /// image and IconName keep their old values.
        /// </summary>
        private void SelectNewImage()
        {
            try
            {
                var dlg = new OpenFileDialog();
                dlg.FileName = "cardio test icon";
                dlg.DefaultExt = ".bmp";
                dlg.Filter = "Image Files (*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF|All files (*.*)|*.*";
                dlg.CheckFileExists = true;
                dlg.InitialDirectory = @"C:\";
                dlg.Title = "Cardio Test Icon";

                var result = dlg.ShowDialog();

                // ShowDialog returns a nullable bool; a cancelled dialog leaves the icon
                // unchanged.
                if (result == true)
                {
                    var sourceFile = dlg.FileName;

                    this.SetIcon(sourceFile);
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Forwards every real model change to the parent; with no parent, changes are made without
        /// any notice.
        /// </summary>
        private void OnCardioTestSavePending()
        {
            if (_parent != null)
            {
                this._parent.OnCardioTestSavePending();
            }
        }

        #endregion //public and private methods

        #region dispose support
        bool disposed;

        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly",
            Justification = "see http://blogs.msdn.com/b/ptorr/archive/2012/12/20/simple-proper-dispose-pattern.aspx")]
        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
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

        #endregion //dispose support
    }
}
