/*
 * Wraps one Exercise entity so the exercise settings screen can edit its name, short name, default
 * one-repetition maximum, gym selection and icon. Property setters write straight into the entity
 * and call OnExerciseSavePending on the parent ManageExerciseVM; quantities are looked up through
 * the UnitOfWork passed in. Icons are never edited in place: the current or newly chosen image is
 * copied into the temporary folder under a counter prefix. IconName holds the unprefixed name
 * built from MachineID and ExerciseID, and TempIconPath, IconChanged and IconName let the owner
 * copy the working file to the real folder when it saves.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Microsoft.Win32;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.DataAccess.Interfaces;
using LorraZo.Common.HelperFunctions;

using LorraZo.StringResource;
using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModelHelper;

namespace LorraZo.Main.ViewModel
{
    public class EquipExerciseViewModel : ViewModelBase
    {
        #region Fields
        #region Data
        /// <summary>
        /// Edited in place, with no copy, so every setter's change lands on the entity the caller
        /// loaded.
        /// </summary>
        private Exercise _exercise;  
        /// <summary>
        /// Must not be null: the constructor reads IsDef1RMVisible, which asks this machine whether
        /// it is a strength machine.
        /// </summary>
        private MachineViewModel _machineGroup; // The machine(group) corresponding to this exercise
        private Quantity _q1; // Primary quantity (always set)
        private Quantity _q2; // Only for exercises on lat machine etc. with two quantities   
        /// <summary>
        /// For non-strength machines an empty MachineQuantity is used, so Def1RMMin, Def1RMMax and
        /// Def1RMPrec return its defaults rather than failing on null.
        /// </summary>
        private MachineQuantity _testResultQuantity; // Only for exercises on which "1RM" is used

        // Icons
        private string _tempIconPath;
        /// <summary>
        /// Null means no icon; ContainsValidIcon is derived from it.
        /// </summary>
        private BitmapImage _iconBitmapImage;
        /// <summary>
        /// SetIcon and DeleteIcon set the field directly without notification; only the IconChanged
        /// setter raises PropertyChanged.
        /// </summary>
        private bool _iconChanged;
        private string _exerciseIconDir;
        private string _tempExerciseIconDir;
        /// <summary>
        /// Incremented before every temporary copy, so each copy gets a new file name. The first
        /// .png copy for exercise 34 on machine 12 is 1_00012-00034.png and the next is
        /// 2_00012-00034.png, so no earlier copy of this instance is overwritten.
        /// </summary>
        private int _filePrefix;
        /// <summary>
        /// MachineID and ExerciseID, each zero-padded to at least five digits and joined by a
        /// hyphen; machine 12 and exercise 34 give 00012-00034.
        /// </summary>
        private string DEFAULT_ICON_FILENAME;

        // Edit
        private bool _editMode;
        #endregion

        #region Data binding
        /// <summary>
        /// May be null; every call into it is guarded.
        /// </summary>
        protected ManageExerciseVM _parent; // For communicating events towards parent
        /// <summary>
        /// Passed in by the caller and not disposed here.
        /// </summary>
        private UnitOfWork _UoW;

        #region Command/event linking
        private RelayCommand _editExerCommand;
        private RelayCommand _confirmEditExerCommand;
        private RelayCommand _deleteExerCommand;

        private RelayCommand _addIconCommand;
        private RelayCommand _editIconCommand;
        private RelayCommand _deleteIconCommand;
        #endregion Command/event linking
        #endregion Data binding

        #region Misc
        bool disposed = false;
        #endregion Misc
        #endregion Fields

        #region Constructors

        public EquipExerciseViewModel(ManageExerciseVM parent, UnitOfWork UoW, Exercise exercise, 
                                 MachineViewModel exerMachine, 
                                 string exerciseIconDir, string tempExerciseIconDir)
	    {
            _parent = parent;
            _UoW = UoW;

            _exercise = exercise;
            _machineGroup = exerMachine;

            _exerciseIconDir = exerciseIconDir;
            _tempExerciseIconDir = tempExerciseIconDir;
            DEFAULT_ICON_FILENAME = _exercise.MachineID.ToString("D5") + "-" + _exercise.ExerciseID.ToString("D5");
            _filePrefix = 0;
            // The existing icon is copied to a temporary file so editing never touches the file in
            // the real icon folder.
            if (_exercise.Icon != string.Empty)
            {
                // We shall only use a hardcoded original filename (depending on MachineID and ExerciseID) and put the unique running file prefix on the beginning.
                // Set temporary icon for editing 
                string iconSourcePath = Path.Combine(_exerciseIconDir, _exercise.Icon);
                string extension = Path.GetExtension(iconSourcePath);
                // Only the extension of the stored icon is kept; the rest of the name is always
                // the fixed MachineID-ExerciseID name.
                string destFilename = DEFAULT_ICON_FILENAME + extension;
                _tempIconPath = CopyIconToTempFile(iconSourcePath, destFilename);
                _iconBitmapImage = BitmapImageCreation.CreateNewBitmapImage(_tempIconPath);
            }
            else
            {
                _tempIconPath = "";
                _iconBitmapImage = null;
            }

            // A copy of the existing icon is not a change, so the flag starts false.
            _iconChanged = false;
            _editMode = false;

            // Both quantities are fetched unconditionally because QuantityDesc reads the names of
            // both.
            _q1 = _UoW.Quantities.GetByPrimaryKey(_exercise.QuantityPrimary);
            _q2 = _UoW.Quantities.GetByPrimaryKey(_exercise.QuantitySecondary);
            // The 1RM bounds and precision come from the machine quantity keyed by this exercise's
            // machine and primary quantity.
            if (IsDef1RMVisible) _testResultQuantity = _UoW.MachineQuantities.GetByPrimaryKey(_exercise.MachineID, _exercise.QuantityPrimary);
            else _testResultQuantity = new MachineQuantity();
        }
        #endregion Constructors

        #region Public/exposed members        
        public Exercise DBExercise
        {
            get { return _exercise; }
        }

        public int ExerciseID
        {
            get { return _exercise.ExerciseID; }
        }

        public int MachineID
        {
            get { return _exercise.MachineID; }
        }

        public string QuantityDesc
        {
            get
            {
                // Joins the primary and secondary quantity names with the localized and, then adds
                // a colon and the exercise name. The localized general label stands in when the
                // name is null or empty.
                string main = _q1.Name + " " + Strings.Misc_and + " " + _q2.Name;
                string secondary = (_exercise.Name == null || _exercise.Name == string.Empty) ? Strings.Label_General : _exercise.Name;
                return main + " : " + secondary;
            }
        }

        public MachineViewModel MachineGroup
        {
            get { return _machineGroup; }
        }

        public string Name
        {
            get { return _exercise.Name; }
            // Also raises QuantityDesc, since that text embeds the name.
            set
            {
                if (value == _exercise.Name) return;

                _exercise.Name = value;
                OnExerciseSavePending();
                OnPropertyChanged("Name");
                OnPropertyChanged("QuantityDesc");
            }
        }

        public string ShortName
        {
            get { return _exercise.ShortName; }
            set
            {
                if (value == _exercise.ShortName) return;

                _exercise.ShortName = value;
                OnExerciseSavePending();
                OnPropertyChanged("ShortName");
            }
        }

        public bool IsDef1RMVisible
        {
            get { return _machineGroup.IsStrengthMachine; }
        }

        public int Default1RM
        {
            get { return _exercise.DefaultTestResult; }
            set
            {
                if (value == _exercise.DefaultTestResult) return;

                _exercise.DefaultTestResult = value;
                OnExerciseSavePending();
                OnPropertyChanged("Default1RM");
            }
        }

        public int Def1RMMin
        {
            get { return _testResultQuantity.MinVal; }
        }

        public int Def1RMMax
        {
            get { return _testResultQuantity.MaxVal; }
        }

        /// <summary>
        /// Fixed at 1 whatever the quantity's precision.
        /// </summary>
        public int Def1RMStep
        {
            get { return 1; }
        }

        public int Def1RMPrec
        {
            get { return _testResultQuantity.Prec; }
        }

        public string OneRMUnit
        {
            get { return _q1.Unit; }
        }
        /// <summary>
        /// Changing edit mode also notifies CanDeleteExercise, because deletion is only offered
        /// outside edit mode.
        /// </summary>
        public bool EditMode
        {
            get { return _editMode; }
            set
            {
                if (value == _editMode) return;

                _editMode = value;
                OnPropertyChanged("CanDeleteExercise");
                OnPropertyChanged("EditMode");
            }
        }

        public bool IsSelected
        {
            get
            {
                // Any nonzero InGym reads as selected.
                if (_exercise.InGym == 0) return false;
                return true;
            }
            set
            {
                // True is stored as 1 and false as 0. A stored InGym of 2 reads as selected, but
                // setting true rewrites it as 1 and marks a save pending.
                sbyte inGym = (value == true) ? (sbyte)1 : (sbyte)0;

                if (inGym == _exercise.InGym) return;

                _exercise.InGym = inGym;
                OnExerciseSavePending();
                OnPropertyChanged("IsSelected");
            }
        }

        #region Image
        public string IconName
        {
            get { return _exercise.Icon; }
            set
            {
                if (value == _exercise.Icon) return;

                _exercise.Icon = value;
                OnExerciseSavePending();
                OnPropertyChanged("IconName");
            }
        }

        public string TempIconPath
        {
            get { return _tempIconPath; }
        }

        public BitmapImage IconBitmapImage
        {
            get { return _iconBitmapImage; }
            set
            {
                // Compares references, so every newly created bitmap counts as a change and marks
                // a save pending, even when it shows the same picture.
                if (value == _iconBitmapImage)
                    return;

                _iconBitmapImage = value;
                OnExerciseSavePending();
                OnPropertyChanged("ContainsValidIcon");
                OnPropertyChanged("IconBitmapImage");
            }
        }

        public bool ContainsValidIcon 
        {
            get
            {
                return (_iconBitmapImage != null);
            }        
        }

        public bool IconChanged
        {
            get { return _iconChanged; }
            set
            {
                if (value == _iconChanged)
                    return;

                _iconChanged = value;
                OnPropertyChanged("IconChanged");
            }
        }
        #endregion

        #region Button logic : CanDeleteExercise
        public bool CanDeleteExercise
        {
            get
            {
                // An entity whose CanDelete is 0 is never deletable; otherwise deletion is allowed
                // only while not in edit mode.
                if (_exercise.CanDelete == 0) return false;
                return (!_editMode);
            }
        }
        #endregion
        #endregion

        #region Private Helpers  

        #region Change image 
        /// <summary>
        /// Copies the chosen file to a new temporary file, shows it, sets IconName to the fixed
        /// name with the source extension and flags the icon as changed. The copy comes first, so
        /// if it throws nothing else has changed yet.
        /// </summary>
        public void SetIcon(string sourceFile)
        {
            // We shall only use a hardcoded original filename (depending on MachineID and ExerciseID) and put the unique running file prefix on the beginning.
            string destFilename = DEFAULT_ICON_FILENAME + Path.GetExtension(sourceFile);
            _tempIconPath = CopyIconToTempFile(sourceFile, destFilename);
            IconBitmapImage = BitmapImageCreation.CreateNewBitmapImage(_tempIconPath);
            IconName = destFilename;
            _iconChanged = true;
        }
        #endregion

        /// <summary>
        /// Stores the converted key, reloads the secondary quantity and refreshes QuantityDesc;
        /// unlike the property setters, it does not call OnExerciseSavePending.
        /// </summary>
        public void SetSecondaryQuantity(QuantityID quanID)
        {
            _exercise.QuantitySecondary = QuantityIDConversion.Convert(quanID);
            _q2 = _UoW.Quantities.GetByPrimaryKey(_exercise.QuantitySecondary);
            OnPropertyChanged("QuantityDesc");
        }

        #region CommandExecutes and commands

        #region Edit
        public ICommand EditExerciseCommand
        {
            get
            {
                if (_editExerCommand == null)
                    _editExerCommand = new RelayCommand(param => this.EditExercise());
                
                return _editExerCommand;
            }
        }

        /// <summary>
        /// Only switches the mode; bound setters already write each change into the entity, so
        /// confirming below saves nothing by itself.
        /// </summary>
        private void EditExercise()
        {
            EditMode = true;
        }

        public ICommand ConfirmEditExerciseCommand
        {
            get
            {
                if (_confirmEditExerCommand == null)
                    _confirmEditExerCommand = new RelayCommand(param => this.ConfirmEditExercise());
                
                return _confirmEditExerCommand;
            }
        }

        private void ConfirmEditExercise()
        {
            EditMode = false;
        }
        #endregion Edit

        #region Delete Exercise
        public ICommand DeleteExerciseCommand
        {
            get
            {
                if (_deleteExerCommand == null)
                    _deleteExerCommand = new RelayCommand(param => this.DeleteExercise());
                
                return _deleteExerCommand;
            }
        }

        /// <summary>
        /// Removal is left entirely to the parent; without one the command does nothing.
        /// </summary>
        private void DeleteExercise()
        {
            if (_parent != null) _parent.OnExerciseDeleteRequest(this);
        }
        #endregion Delete Exercise

        #region Add / Edit / Delete icon
        public ICommand AddIconCommand
        {
            get
            {
                if (_addIconCommand == null)
                    _addIconCommand = new RelayCommand(param => this.AddIcon());

                return _addIconCommand;
            }
        }

        private void AddIcon()
        {
            SelectNewImage();
        }

        public ICommand EditIconCommand
        {
            get
            {
                if (_editIconCommand == null)
                    _editIconCommand = new RelayCommand(param => this.EditIcon());

                return _editIconCommand;
            }
        }

        private void EditIcon()
        {
            // Same as AddIcon
            SelectNewImage();
        }

        public ICommand DeleteIconCommand
        {
            get
            {
                if (_deleteIconCommand == null)
                    _deleteIconCommand = new RelayCommand(param => this.DeleteIcon());

                return _deleteIconCommand;
            }
        }

        /// <summary>
        /// The temporary file stays on disk; only the path is cleared. Clearing IconName and the
        /// bitmap marks a save pending and ContainsValidIcon turns false, while IconChanged tells
        /// the owner the icon was removed.
        /// </summary>
        private void DeleteIcon()
        {
            _tempIconPath = ""; // Should be last button clicked - means the old icon has been recently added and is still temporary anyway.
            IconBitmapImage = null;
            IconName = "";
            _iconChanged = true;
        }
        #endregion Add / Edit / Delete icon
        #endregion CommandExecutes and commands

        #region Helpers
        /// <summary>
        /// Helper to copy existing icon file to new temporary file. Give the selected sourcePath (probably the icon location) as string sourcePath.
        /// This will make the app use the copy as the icon which allows user to change correct icon in case the original one is accidentally overwritten.
        /// Note: Be sure that the given sourcePath exists.
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <returns>Empty string if sourcePath does not exist, otherwise the temp copied file</returns>
        private string CopyIconToTempFile(string sourcePath, string destFilename)
        {
            // A missing source returns an empty path before the counter is touched, so no prefix
            // number is used up.
            if (!File.Exists(sourcePath)) return "";

            _filePrefix++;
            string tempFilename = _filePrefix + "_" + destFilename;

            string tempFilepath = Path.Combine(_tempExerciseIconDir, tempFilename);
            // If the folder cannot be created, the error is swallowed and File.Copy below throws
            // instead. In SelectNewImage that exception is logged, while in the constructor it
            // propagates to the caller.
            if (!Directory.Exists(_tempExerciseIconDir))
            {
                try { Directory.CreateDirectory(_tempExerciseIconDir); }
                catch (Exception) { } // Old temp-folder may not have been removed - ignore error and hope this dir exists anyway        
            }
            // Overwrites a file of the same name, as when a new view model for the same exercise
            // starts its counter at 0 again while old copies remain.
            File.Copy(sourcePath, tempFilepath, true);

            return tempFilepath;
        }

        private void SelectNewImage()
        {
            try
            {
                // Legitimate extensions for BitmapImage: .bmp .gif .ico .jpg .jpeg .png .tiff .tif .wdp .xps  For GraphicTransparent: .tga
                OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.FileName = "exercise icon"; // Default file name
                dlg.DefaultExt = ".bmp"; // Default file extension
                dlg.Filter = "Image Files (*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF|All files (*.*)|*.*"; // Filter files by extension
                dlg.CheckFileExists = true;
                dlg.InitialDirectory = "C:\\"; // Will be used for QuickAccess bar
                dlg.Title = "Exercise Icon";
                // A null or false result, from a cancelled or closed dialog, leaves the icon
                // unchanged.
                bool? result = dlg.ShowDialog();
                string iconSourcePath;
                if ((result.HasValue) && (result.Value == true))
                {
                    iconSourcePath = dlg.FileName;
                    SetIcon(iconSourcePath);
                }
            }
            catch (Exception ex) { ErrorLogFile.LogException(ex); }
        }

        /// <summary>
        /// Forwards to the parent only when one exists.
        /// </summary>
        private void OnExerciseSavePending()
        {
            if (_parent != null)
                _parent.OnExerciseSavePending();
        }
        #endregion Helpers
        #endregion Private Helpers

        #region IDisposable members
        /// <summary>
        /// Invoked when this object is being removed from the application
        /// and will be subject to garbage collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only sets the flag; the UnitOfWork was supplied by the caller and is left for it to
            // release.
            if (!this.disposed)
            {
                try
                {
                    disposed = true;
                }
                catch (Exception ex) { ErrorLogFile.LogException(ex); }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
        #endregion
    }
}
