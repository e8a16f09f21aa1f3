/*
 * Manages the gym's strength and cardio exercises. The constructor loads the exercises and
 * machines through its own UnitOfWork, wraps each exercise in a view model linked to its machine,
 * and prepares the icon folder with a Temp subfolder for icons being edited. Adding runs a dialog
 * view model that builds one new strength exercise, which is then added to the strength list and
 * staged in the UnitOfWork; deleting is refused for exercises referenced elsewhere. Saving copies
 * changed icons from Temp into the icon folder, commits the UnitOfWork and, after additions or
 * deletions, invalidates the application's cached exercise lists. The file also holds the dialog
 * view model for editing one manual test result, which checks the text as an integer and commits
 * its own UnitOfWork.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Windows.Threading;

using LorraZo.StringResource;
using LorraZo.Business;
using LorraZo.Common;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Common.HelperFunctions;
using LorraZo.DBHelper;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Repositories;
using LorraZo.Report;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Every change to exercises gathers in the single _UoW, which is shared with the exercise view
    /// models and the create dialog, until SaveExercise commits it. OnExerciseSavePending and
    /// OnExerciseDeleteRequest are the public entry points for changes to single exercises.
    /// </summary>
    public class ManageExerciseVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region constructor

        // local machine group and exercise name caches
        // that is located in memory, with UoW, so we will use these copies instead of requesting UoW too often
        //
        public ManageExerciseVM(SettingsViewModel parent)
        {
            // don't call local "CreateUnitOfWork", since super class is NOT fully created yet
            _parent = parent;
            // This UnitOfWork is handed to every EquipExerciseViewModel and to the create dialog;
            // only this class disposes it.
            _UoW = new UnitOfWork();

            _savePending = false;

            // get the exercises & machines
            //
            List<Machine> machines = null;
            List<Exercise> exercisesStrength = null;
            List<Exercise> exercisesCardio = null;
            // If any lookup throws, the error is logged and construction goes on with null lists,
            // which the loops below skip, so the sheet opens with empty lists; _exerciseIconDir
            // also stays null in that case.
            try
            {
                exercisesStrength = _UoW.Exercises.GetAllExercisesForMachinesInGymOfType(TypeDevice.STRENGTH); // only show nonremoved ones
                exercisesCardio   = _UoW.Exercises.GetAllExercisesForMachinesInGymOfType(TypeDevice.CARDIO);   // ,,
                machines          = _UoW.Machines.GetAllMachinesInGym();                                       // ,,

                _exerciseIconDir = _UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.IMAGE_PATH) + "\\" + _UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.EXERCISE_ICON_DIR);
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
            }

            // Temp holds icon files picked while editing until SaveExercise copies them into the
            // icon folder; Dispose deletes the folder together with its contents.
            _tempExerciseIconDir = (null != _exerciseIconDir) ? _exerciseIconDir + "\\" + "Temp" : null;
            if (!System.IO.Directory.Exists(_tempExerciseIconDir))
            {
                try
                {
                    // A failure to create the folder is swallowed and construction continues.
                    System.IO.Directory.CreateDirectory(_tempExerciseIconDir);
                }
                catch (Exception)
                {
                    // for the time being assume, the folder exists or is naturally write-protected ...
                }
            }

            // create machines
            _machines = new List<MachineViewModel>();
            if (null != machines)
            {
                MachineViewModel machine_vm;
                foreach (Machine machine in machines)
                {
                    if (null == machine) { continue; }
                    machine_vm = new MachineViewModel(machine);
                    if (null == machine_vm) { continue; }

                    _machines.Add(machine_vm);
                }
            }

            // Both collections are created even when loading returned null, so bindings and the
            // Add and Remove calls always find a collection.
            _exercisesStrength = new ObservableCollection<EquipExerciseViewModel>();
            if (null != exercisesStrength)
            {
                MachineViewModel machine;
                EquipExerciseViewModel exercise;
                foreach (Exercise dbExerciseStrength in exercisesStrength)
                {
                    if (null == dbExerciseStrength) { continue; }
                    // Exercises are matched to machines by MachineID; an exercise whose machine is
                    // missing from the gym list gets a null machine.
                    machine = _machines.Where(m => m.MachineID == dbExerciseStrength.MachineID).FirstOrDefault();
                    exercise = new EquipExerciseViewModel(this, _UoW, dbExerciseStrength, machine, _exerciseIconDir, _tempExerciseIconDir);
                    if (null == exercise) { continue; }

                    _exercisesStrength.Add(exercise);
                }
            }

            _exercisesCardio = new ObservableCollection<EquipExerciseViewModel>();
            if (null != exercisesCardio)
            {
                MachineViewModel machine;
                EquipExerciseViewModel exercise;
                foreach (Exercise dbExerciseCardio in exercisesCardio)
                {
                    if (null == dbExerciseCardio) { continue; }
                    machine = _machines.Where(m => m.MachineID == dbExerciseCardio.MachineID).FirstOrDefault();
                    exercise = new EquipExerciseViewModel(this, _UoW, dbExerciseCardio, machine, _exerciseIconDir, _tempExerciseIconDir);
                    if (null == exercise) { continue; }

                    _exercisesCardio.Add(exercise);
                }
            }

            IsVMOk = true;
        }

        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        // in the settings menu, register only when the sheet is actually accessed
        //
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion constructor

        #region exercise management

        private ObservableCollection<EquipExerciseViewModel> _exercisesStrength;
        public ObservableCollection<EquipExerciseViewModel> ExercisesStrength
        {
            get
            {
                return _exercisesStrength;
            }
        }

        private ObservableCollection<EquipExerciseViewModel> _exercisesCardio;
        public ObservableCollection<EquipExerciseViewModel> ExercisesCardio
        {
            get
            {
                return _exercisesCardio;
            }
        }

        #endregion exercise management

        #region DisplayName

        // use a translateable name for back button
        //
        public override string DisplayName
        {
            get { return Strings.Button_Exercises; }
        }

        #endregion

        #region save command

        ICommand _saveExerciseCommand;
        public ICommand SaveExerciseCommand
        {
            get
            {
                if (_saveExerciseCommand == null)
                    _saveExerciseCommand = new RelayCommand(param => this.SaveExercise(), param => this.CanSaveExercise);
                return _saveExerciseCommand;
            }
        }

        // enable only if something changed to save
        //
        bool CanSaveExercise { get { return _savePending; } }

        #endregion save command

        #region methods for command

        /// <summary>
        /// Icon files are copied before the commit. IconChanged is cleared for each copied icon, so
        /// a later save attempt copies only the icons changed since then.
        /// </summary>
        void SaveExercise()
        {
            try
            {
                // store the icons in the designated folder
                // NOTE: transfer to UoW will be done afterwards
                if (null != _exercisesStrength)
                {
                    foreach (EquipExerciseViewModel exerciseVM in _exercisesStrength)
                    {
                        // Only icons that are both changed and valid are copied; a changed but
                        // invalid icon keeps IconChanged set.
                        if (exerciseVM.IconChanged && exerciseVM.ContainsValidIcon)
                        {
                            String tempPath = exerciseVM.TempIconPath;
                            String newPath = System.IO.Path.Combine(_exerciseIconDir, exerciseVM.IconName);

                            // The copy overwrites a file of the same name in the icon folder; the
                            // temp file stays behind until Dispose removes the Temp folder.
                            System.IO.File.Copy(tempPath, newPath, true);

                            // mark finished changed
                            // still the changes are NOT transferred to the UoW, so save is pending
                            exerciseVM.IconChanged = false;
                        }
                    }
                }
                if (null != _exercisesCardio)
                {
                    foreach (EquipExerciseViewModel exerciseVM in _exercisesCardio)
                    {
                        if (exerciseVM.IconChanged && exerciseVM.ContainsValidIcon)
                        {
                            String tempPath = exerciseVM.TempIconPath;
                            String newPath = System.IO.Path.Combine(_exerciseIconDir, exerciseVM.IconName);

                            System.IO.File.Copy(tempPath, newPath, true);

                            // mark finished changed
                            // still the changes are NOT transferred to the UoW, so save is pending
                            exerciseVM.IconChanged = false;
                        }
                    }
                }

                bool ok;
                // On failure the method returns with _savePending and _exerListChanged still true,
                // so the sheet stays open and Save stays enabled.
                ok = ApplicationController.Instance.SaveUowAndInformUser(_UoW);
                if (!ok)
                {
                    // can NOT continue, so exit
                    return;
                }

                // Only adding and deleting set _exerListChanged; changes reported through
                // OnExerciseSavePending are committed without invalidating the cached lists.
                if (_exerListChanged)
                {
                    // invalidate "cached" exercise lists in application
                    GlobalData.InvalidateExerTestSeries();
                    GlobalData.InvalidateExerTestMachine();
                    GlobalData.InvalidateExerTestQuantity();
                }

                _savePending = false;
                _exerListChanged = false;
                // After a successful commit the sheet closes through the parent.
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception x)
            {
                ErrorLogFile.LogException(x);
            }
        }

        #endregion methods for command

        #region cancel command

        ICommand _cancelExerciseCommand;
        public ICommand CancelExerciseCommand
        {
            get
            {
                if (_cancelExerciseCommand == null)
                    _cancelExerciseCommand = new RelayCommand(param => this.CancelExercise());
                return _cancelExerciseCommand;
            }
        }

        #endregion cancel command

        #region methods for command

        private void CancelExercise()
        {
            _parent.OnLevel3SheetCancelled();
        }

        #endregion

        #region add command

        ICommand _addExerciseCommand;
        public ICommand AddExerciseCommand
        {
            get
            {
                if (_addExerciseCommand == null)
                    _addExerciseCommand = new RelayCommand(param => AddExercise(param));
                return _addExerciseCommand;
            }
        }

        #endregion add command

        #region methods for command

        /// <summary>
        /// The command parameter is used as the machine only if it is a MachineViewModel; anything
        /// else, such as the null machine of an exercise whose machine is not in the gym, opens
        /// no dialog, because the new exercise needs a machine.
        /// </summary>
        void AddExercise(Object machineGroup)
        {
            // anything pass?
            MachineViewModel machineGroupVM = null;
            if (machineGroup is MachineViewModel)
            {
                machineGroupVM = machineGroup as MachineViewModel;
            }
            else
            {
                return;
            }

            // create the CreateStrengthExercise dialog
            CreateStrengthExerciseVM createTestVM = new CreateStrengthExerciseVM(this, _UoW, machineGroupVM, _exerciseIconDir, _tempExerciseIconDir);

            // show the CreateStrengthExercise dialog
            Messenger.NotifyColleagues("SHOW_DIALOG_CREATE_STRENGTH_EXERCISE", createTestVM);

            // check result, and add test if needed
            if (createTestVM.NewExerciseAvailable && null != createTestVM.NewExercise)
            {
                // Only the dialog's create command sets NewExerciseAvailable; a cancelled dialog
                // leaves it false and nothing is added.
                EquipExerciseViewModel exerciseVM = createTestVM.NewExercise;
                // New exercises go only into the strength list, because the dialog builds only
                // force-based strength exercises.
                _exercisesStrength.Add(exerciseVM);

                Exercise ex = exerciseVM.DBExercise;
                // Insert only stages the exercise; it is persisted when SaveExercise commits the
                // UnitOfWork.
                _UoW.Exercises.Insert(ex);

                _savePending = true;
                _exerListChanged = true;
            }
        }

        /// <summary>
        /// Refuses the deletion with a status dialog when the exercise ID is referenced in other
        /// tables. Otherwise it stages the deletion in the UnitOfWork and removes the item from
        /// whichever list holds it.
        /// </summary>
        public void OnExerciseDeleteRequest(EquipExerciseViewModel item)
        {
            if(null == item)
            {
                return;
            }

            if(_UoW.Exercises.ExerciseIDInUse(item.ExerciseID))
            {
                // field 'exerciseID' is used in other tables,
                // show a warning and return w/o removing that item
                GeneralStatusViewModel statusVM = new GeneralStatusViewModel(Strings.Button_Exercises, Strings.Info_CannotDeleteExercise + System.Environment.NewLine + Strings.Info_DataLinked);
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                return;
            }

            try
            {
                // If the staged delete throws, both lists stay unchanged and the error is only
                // logged.
                _UoW.Exercises.Delete(item.DBExercise);

                if(_exercisesStrength.Contains(item))
                {
                    _exercisesStrength.Remove(item);
                }
                if (_exercisesCardio.Contains(item))
                {
                    _exercisesCardio.Remove(item);
                }

                _savePending = true;
                _exerListChanged = true;
            }
            catch(Exception e)
            {
                ErrorLogFile.LogException(e);
            }
        }

        /// <summary>
        /// Marks changes that need a commit but no refresh of the cached exercise lists.
        /// </summary>
        public void OnExerciseSavePending()
        {
            _savePending = true;
        }

        #endregion add command

        public bool SavePending { get { return _savePending; } }

        private SettingsViewModel _parent;
        protected UnitOfWork _UoW;
        private bool _savePending;
        private bool _exerListChanged;
        // --- machines ---
        private List<MachineViewModel> _machines;
        // --- exercises ---
        private String _exerciseIconDir;
        private String _tempExerciseIconDir;

        #region ISettingsWorkspaceVM

        // ISettingsWorkspaceVM
        public void SaveSettingsSheet()  // as 'back' buttons in previous, multi-sheet version
        {
            SaveExercise();
        }

        public bool IsVMOk { get; set; }
        public ErrorCodeApp LastVMError { get; set; }

        #endregion ISettingsWorkspaceVM

        #region IDisposable interface

        private bool disposed;

        /// <summary>
        /// Runs at most once. The Temp icon folder is deleted recursively first, and a failure
        /// there is only logged; then the shared UnitOfWork is disposed. Because disposed is set
        /// inside the try, an exception leaves it false, and base.Dispose always runs.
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
                        if (System.IO.Directory.Exists(_tempExerciseIconDir))
                        {
                            try
                            {
                                System.IO.Directory.Delete(_tempExerciseIconDir, true);
                            }
                            catch (Exception e)
                            {
                                ErrorLogFile.LogException(e);
                                // can be ignored ...
                            }
                        }

                        // we are using UoW just locally --> dispose locally
                        //
                        if (null != _UoW)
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

        // no finalizer necessary currently ...

        #endregion IDisposable interface
    }

    /// <summary>
    /// Dialog view model that prepares one new strength exercise on the UnitOfWork of
    /// ManageExerciseVM, without inserting or committing it. After the dialog closes, the caller
    /// reads NewExerciseAvailable and NewExercise and performs the insert itself.
    /// </summary>
    public class CreateStrengthExerciseVM : ViewModelBase
    {
        // only local copy of UoW required ...
        public CreateStrengthExerciseVM(ManageExerciseVM parent, UnitOfWork UoW, MachineViewModel machine, String exerciseIconDir, String tempExerciseIconDir)
        {
            _UoW = UoW;
            NewExerciseAvailable = false;

            // The primary quantity is always force and the secondary quantity starts as none,
            // while the default test result comes from the machine. Both names start empty, and
            // InGym is set to 1 so the exercise counts as present in the gym.
            Exercise newExercise = new Exercise()
            {
                ExerciseID = _UoW.Exercises.GetNextAvailableExerciseID(),   // acquire a valid unremoved exercise (from the unremoved earlier) --> may fail!!!!
                MachineID = machine.MachineID, // as provided in context
                ShortName = "",                // as entered in GUI
                Name = "",                     // as entered in GUI
                QuantityPrimary = QuantityIDConversion.Convert(QuantityID.F_KG),  // as provided in context (weight/force only)
                QuantitySecondary = QuantityIDConversion.Convert(QuantityID.NONE),        // as entered in GUI (depends on machine!)
                DefaultTestResult = _UoW.Machines.PreselectDef1RM(machine.MachineID),  // as initialized from machine
                Icon = "",                     // as entered in GUI
                InGym = (sbyte)1,              // allways set to true (otherwise the exercise can not be selected!!!)
                CanDelete = (sbyte)1,          // can be removed if required ...
            };

            // Dialog edits go into this view model, which is handed back unchanged as NewExercise.
            _exerciseVM = new EquipExerciseViewModel(parent, UoW, newExercise, machine, exerciseIconDir, tempExerciseIconDir);

            // initalise secondary quantity
            List<Quantity> quantities2 = _UoW.Machines.GetSecondaryQuantitiesForMachine(machine.MachineID);
            // The options come from the machine; when the lookup returns null, the list stays
            // empty.
            _listQuantity2 = new List<QuantityViewModel>();
            if (null != quantities2)
            {
                foreach (Quantity quantity2 in quantities2)
                {
                    _listQuantity2.Add(new QuantityViewModel(quantity2));
                }
            }

            // preselect "none/none current" quantity from selected machine
            // explicitly ignore machine's secondary quantity!!! --> use local selection
            _selectedQuantity2 = GetQuantity2FromID(QuantityID.NONE);

            // preselect "PLACEHOLDER.svg" icon from selected machine
            {
                // The machine supplies only an icon file name; it is joined with the icon folder
                // so that SetIcon receives a full path.
                string defaultIcon = _UoW.Machines.PreselectExerciseIcon(machine.MachineID);
                {
                    string iconPath = System.IO.Path.Combine(exerciseIconDir, defaultIcon);
                    _exerciseVM.SetIcon(iconPath);
                }
            }
        }

        /// <summary>
        /// Stays false unless the create command runs, so a cancelled dialog reports no new
        /// exercise.
        /// </summary>
        public bool NewExerciseAvailable { get; set; }

        public EquipExerciseViewModel NewExercise
        {
            get
            {
                return _exerciseVM;
            }
        }

        public String MachineName
        {
            get
            {
                return _exerciseVM.MachineGroup.MachineName;
            }
        }

        public List<QuantityViewModel> ListQuantity2
        {
            get
            {
                return _listQuantity2;
            }
        }

        public QuantityViewModel SelectedQuantity2
        {
            get { return _selectedQuantity2; }
            set
            {
                // A repeated value is ignored; any other choice is written into the exercise at
                // once, so the exercise the caller picks up matches what the dialog shows.
                if (value == _selectedQuantity2) return;
                _selectedQuantity2 = value;
                OnPropertyChanged("SelectedQuantity2");

                // update local cache already ...
                _exerciseVM.SetSecondaryQuantity(_selectedQuantity2.QuantityID);
            }
        }

        #region display name

        public override string DisplayName
        {
            get { return Strings.Label_CreateStrengthExercise; }
        }

        #endregion

        #region new test command

        ICommand _dialogCreateStrengthCommand;
        public ICommand DialogCreateStrengthCommand
        {
            get
            {
                if (_dialogCreateStrengthCommand == null)
                    _dialogCreateStrengthCommand = new RelayCommand(param => CreateStrengthExercise());
                return _dialogCreateStrengthCommand;
            }
        }

        // availability of the command always active, validation happens internally
        //

        #endregion new test command

        #region methods for command

        private void CreateStrengthExercise()
        {
            // The flag is set before the close message, so it is already true when the caller
            // checks the result.
            NewExerciseAvailable = true;
            Messenger.NotifyColleagues("CLOSE_DIALOG_CREATE_STRENGTH_EXERCISE");
            // --> caller parent has to pick up new exercise ...
        }

        #endregion

        #region cancel command

        ICommand _dialogCancelStrengthCommand;
        public ICommand DialogCancelStrengthCommand
        {
            get
            {
                if (_dialogCancelStrengthCommand == null)
                    _dialogCancelStrengthCommand = new RelayCommand(param => this.CancelCreateStrengthExercise());
                return _dialogCancelStrengthCommand;
            }
        }

        #endregion cancel command

        #region methods for command

        private void CancelCreateStrengthExercise()
        {
            // Closes the dialog without setting NewExerciseAvailable.
            Messenger.NotifyColleagues("CLOSE_DIALOG_CREATE_STRENGTH_EXERCISE");
        }

        #endregion

        ///    only local helper routines, not data based in any manner
        private QuantityViewModel GetQuantity2FromID(QuantityID quantityID)
        {
            // Linear search that returns null when the ID is not offered, for example when the
            // machine lists no "none" quantity; then nothing is preselected.
            if (_listQuantity2 != null)
            {
                foreach (QuantityViewModel quantity in _listQuantity2)
                {
                    if (quantity.QuantityID == quantityID)
                    {
                        return quantity;
                    }
                }
            }
            return null;
        }

        private EquipExerciseViewModel _exerciseVM;
        private List<QuantityViewModel> _listQuantity2;
        private QuantityViewModel _selectedQuantity2;

        private UnitOfWork _UoW;

        #region IDisposable interface

        private bool disposed;

        /// <summary>
        /// Only marks the instance disposed; _UoW belongs to ManageExerciseVM and is not disposed
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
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

        // no finalizer necessary currently ...

        #endregion IDisposable interface
    }

    /// <summary>
    /// Dialog view model for one manual test result. It loads the result by ID into its own
    /// UnitOfWork and keeps the Result field in step with the entered text. Through IDataErrorInfo
    /// it reports non-numeric text, and Save commits the UnitOfWork, closes the dialog and disposes
    /// this view model.
    /// </summary>
    public class EditManualResultViewModel : ViewModelBase, IDataErrorInfo
    {
        // ordered in same way as visible in field
        private static readonly string[] ValidatedProperties = new string[] {
            "ResultString"
        };

        public EditManualResultViewModel(int manualResultID)
        {
            _savePending = false;
            _UoW = new UnitOfWork();

            // The loaded entity stays attached to _UoW, so setting its Result below is exactly
            // what DialogSave commits.
            _manualResult = _UoW.ExtratestResults.GetByPrimaryKey(manualResultID);

            // A result of 0 is shown as empty text, for example 0 becomes "" and 42 becomes "42".
            _resultString = (_manualResult.Result == 0) ? "" : _manualResult.Result.ToString();
            TestTitle = _UoW.ExtraTests.GetExtraTestDisplayName(_manualResult.ExtraTestID);
            TestUnit = _UoW.ExtraTests.GetUnitByID(_manualResult.ExtraTestID);

            IsResultChanged = false;
        }

        public String TestTitle { get; set; }
        public String TestUnit { get; set; }

        public String ResultString
        {
            get
            {
                return _resultString;
            }
            set
            {
                if (value == _resultString) return;
                _resultString = value;

                int result;
                // Text that does not parse writes 0 to Result; for example "12" stores 12, while
                // "" and "1.5" both store 0. Validation flags "1.5" and so disables Save, but it
                // accepts "", which saves as 0.
                if (Int32.TryParse(_resultString, out result))
                {
                    _manualResult.Result = result;
                }
                else
                {
                    _manualResult.Result = 0;
                }

                // Any text change marks a save pending, even typing back the original value.
                _savePending = true;
                OnPropertyChanged("ResultString");
            }
        }

        public bool IsResultChanged { get; set; }

        public Model.ExtratestResult ExtraTestResult
        {
            get { return _manualResult; }
        }

        #region DialogSave command

        private RelayCommand _dialogSaveCommand;
        public ICommand DialogSaveCommand
        {
            get
            {
                if (null == _dialogSaveCommand)
                    _dialogSaveCommand = new RelayCommand(
                        param => this.DialogSave(),
                        param => this.CanDialogSave
                    );
                return _dialogSaveCommand;
            }
        }

        // enable only if something changed to save
        //
        private bool CanDialogSave { get { return _savePending && IsManualResultValid; } }

        /// <summary>
        /// On success it records IsResultChanged, closes the dialog and disposes its own
        /// UnitOfWork; if the commit fails, the dialog stays open with its pending state unchanged.
        /// </summary>
        void DialogSave()
        {
            try
            {
                bool ok = ApplicationController.Instance.SaveUowAndInformUser(_UoW);
                if (!ok)
                {
                    // can NOT continue, so exit
                    return;
                }
                // The caller can read this after the dialog closes to know that a new value was
                // committed.
                IsResultChanged = true;
                Messenger.NotifyColleagues("CLOSE_DIALOG_EDIT_MANUAL_RESULT");
                _savePending = false;
                // After this call _UoW is null, so this instance cannot save again.
                this.Dispose();
            }
            catch (Exception exc)
            {
                ErrorLogFile.LogException(exc);
            }
        }

        #endregion Save command

        #region DialogCancel command

        private RelayCommand _dialogCancelCommand;
        public ICommand DialogCancelCommand
        {
            get
            {
                if (null == _dialogCancelCommand)
                    _dialogCancelCommand = new RelayCommand(
                        param => this.DialogCancel()
                    );
                return _dialogCancelCommand;
            }
        }

        //
        //	'Close' dialog
        //
        void DialogCancel()
        {
            // Nothing is committed; the edited Result stays only in the uncommitted UnitOfWork.
            Messenger.NotifyColleagues("CLOSE_DIALOG_EDIT_MANUAL_RESULT");
            // normal ending, resources will be freed by garbage collector do to owner dialog window will be disposed
        }

        #endregion DialogCancel command

        #region IDataErrorInfo Members

        /// <summary>
        /// Since this class does not support the IDataErrorInfo.Error property,
        /// WPF will not populate that property with this string.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the validation error for the given property.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;

                // The property being validated was just specified.
                result = GetValidationError(columnName);

                // This tells WPF that this command can execute or can't currently
                // execute, so that any UI elements bound to this command are updated.
                // At the very least we need to invalidate Save (based on changes in the view)
                CommandManager.InvalidateRequerySuggested();

                return result;
            }
        }

        /// <summary>
        /// True when no name in ValidatedProperties has an error; CanDialogSave combines it with
        /// _savePending.
        /// </summary>
        public bool IsManualResultValid
        {
            get
            {
                foreach (String property in ValidatedProperties)
                {
                    if (null != GetValidationError(property))
                        return false;
                }
                return true;
            }
        }

        String GetValidationError(String propertyName)
        {
            // Names outside ValidatedProperties always count as valid.
            if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
                return null;

            string error = null;

            // AddModel validation of each property in this way
            switch (propertyName)
            {
                case "ResultString":
                    error = ValidateManualResult();
                    break;
            }

            return error;
        }

        private String ValidateManualResult()
        {
            // Empty or whitespace-only text counts as valid and is stored as 0 by the setter.
            if (IsStringMissing(_resultString))
            {
                return null;
            }

            Int32 dummy;
            // Uses the same parse as the ResultString setter, so the text is valid exactly when
            // the setter stored its parsed number; for example " 7 " parses as 7, while "abc" is
            // invalid.
            if (!Int32.TryParse(_resultString, out dummy))
            {
                return Strings.Misc_Invalid;
            }

            return null;
        }

        #endregion // IDataErrorInfo Members
        #region Validation Helpers

        private static bool IsStringMissing(String value)
        {
            // Whitespace-only text counts as missing, just like null or empty text.
            return String.IsNullOrEmpty(value) || value.Trim() == String.Empty;
        }

        #endregion // Validation Helpers

        private ExtratestResult _manualResult;
        private bool _savePending;
        private UnitOfWork _UoW;
        // -------------------------------------------------------
        private String _resultString;

        #region IDisposable interface

        private bool disposed;

        /// <summary>
        /// The disposed guard makes a second call after DialogSave's own Dispose a no-op, so the
        /// UnitOfWork is released only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (null != _UoW)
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

        #endregion IDisposable interface
    }
}
