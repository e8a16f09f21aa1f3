/*
 * Lets staff attach icons to the cardio tests of machines in the gym and save them. The
 * constructor loads tests, machines and the icon folder through its own UnitOfWork. It matches
 * each test to its machine and wraps it in a CardioTestViewModel, together with the real and
 * temporary icon folders. Child view models call OnCardioTestSavePending, which enables Save.
 * Saving copies each changed icon from its temporary path into the real folder, then commits the
 * UnitOfWork, clears the pending flag and closes the sheet; Dispose deletes the temporary folder
 * and releases the UnitOfWork.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using LorraZo.Model;
using LorraZo.Controller;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;

using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageCardioTestVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region Fields

        #region Data
        private SettingsViewModel _parent;
        /// <summary>
        /// Owned by this view model and disposed in Dispose; the entities handed to the children
        /// come from it, and SaveCardioTest commits through it.
        /// </summary>
        protected UnitOfWork _UoW;

        /// <summary>
        /// Set by children through OnCardioTestSavePending and cleared only after a successful
        /// commit; it alone decides whether Save can execute.
        /// </summary>
        bool _savePending;

        private List<MachineViewModel> _machines;
        private List<CardioTestViewModel> _cardioTests;
        
        /// <summary>
        /// Built as the IMAGE_PATH setting, a backslash and the CARDIO_TEST_ICON_DIR setting. With
        /// settings Icons and Cardio it becomes Icons\Cardio, and the temporary folder below is
        /// Icons\Cardio\Temp.
        /// </summary>
        private string _cardioTestIconDir;
        private string _tempCardioTestIconDir;
        #endregion Data

        #region Threads and commands
        private RelayCommand _saveCardioTestCommand;
        private RelayCommand _cancelCardioTestCommand;
        #endregion Threads and commands

        #region Misc
        bool disposed = false;
        #endregion Misc

        #endregion Fields

        #region Constructors
        public ManageCardioTestVM(SettingsViewModel parent)
        {
            _parent = parent;
            _UoW = new UnitOfWork();

            _savePending = false;

            List<Machine> machinesList = null;
            List<CardioTest> cardioTestsList = null;
            _cardioTestIconDir = "";

            // If any lookup throws, the exception is logged and the lists stay null, so the sheet
            // opens with no tests instead of failing; IsVMOk is still set true below.
            try
            {
                cardioTestsList = _UoW.Tests.GetAllCardioTestsForMachinesInGym();
                machinesList = _UoW.Machines.GetAllMachinesInGym();
                _cardioTestIconDir = _UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.IMAGE_PATH) + @"\" +
                                     _UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.CARDIO_TEST_ICON_DIR);
            }
            catch (Exception ex) { ErrorLogFile.LogException(ex); }

            _tempCardioTestIconDir = _cardioTestIconDir.Length > 0 ? _cardioTestIconDir + @"\Temp" : "";
            // The temporary folder is made up front so children can copy icons into it; a failure
            // to create it is silently ignored.
            if (!Directory.Exists(_tempCardioTestIconDir))
            {
                try { Directory.CreateDirectory(_tempCardioTestIconDir); }
                catch { }
            }

            // Machines are wrapped first because each cardio test is matched to its machine by
            // MachineID below.
            _machines = new List<MachineViewModel>();
            if (machinesList != null)
            {
                MachineViewModel machine;
                foreach (Machine dbMachine in machinesList)
                {
                    if (dbMachine != null)
                    {
                        machine = new MachineViewModel(dbMachine);
                        if (machine != null) _machines.Add(machine);
                    }
                }   
            }

            _cardioTests = new List<CardioTestViewModel>();
            if (cardioTestsList != null)
            {
                MachineViewModel machine;
                CardioTestViewModel newCardioTest;

                foreach (CardioTest dbCardioTest in cardioTestsList)
                {
                    if (dbCardioTest != null)
                    {
                        // FirstOrDefault gives null when the test's machine is not among the
                        // loaded machines, and that null is passed on to the child.
                        machine = _machines.Where(m => m.MachineID == dbCardioTest.MachineID).FirstOrDefault();
                        newCardioTest = new CardioTestViewModel(this, dbCardioTest, machine, _cardioTestIconDir, _tempCardioTestIconDir);
                        if (newCardioTest != null) _cardioTests.Add(newCardioTest);
                    }
                }
            }

            IsVMOk = true;
        }

        #endregion Constructors

        #region Public/exposed members

        #region Implementation of abstract methods

        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            LorraZo.Controller.Msg.Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
        #endregion Implementation of abstract methods

        public List<CardioTestViewModel> CardioTests
        {
            get { return _cardioTests; }
        }

        public override string DisplayName
        {
            get { return Strings.Button_CardioTests; }
        }

        public ICommand SaveCardioTestCommand
        {
            get
            {
                if (_saveCardioTestCommand == null)
                    _saveCardioTestCommand = new RelayCommand(param => this.SaveCardioTest(), param => this.CanSaveCardioTest);
                
                return _saveCardioTestCommand;
            }
        }

        public ICommand CancelCardioTestCommand
        {
            get
            {
                if (_cancelCardioTestCommand == null)
                    _cancelCardioTestCommand = new RelayCommand(param => this.CancelCardioTest());

                return _cancelCardioTestCommand;
            }
        }
        #endregion Public/exposed members

        #region Private Helpers

        #region CommandExecutes
        private bool CanSaveCardioTest
        {
            get
            {
                return _savePending;
            }
        }

        /// <summary>
        /// Icon files are copied before the database commit, so they are already in place even if
        /// the commit then fails. Tests whose icon was removed have ContainsValidIcon false and are
        /// skipped. Any exception is logged and leaves the sheet open with Save still enabled.
        /// </summary>
        private void SaveCardioTest()
        {
            try
            {
                if (_cardioTests != null)
                {
                    string fromPath, toPath;
                    foreach (CardioTestViewModel cardioTest in _cardioTests)
                    {
                        if (cardioTest.IconChanged && cardioTest.ContainsValidIcon)
                        {
                            fromPath = cardioTest.TempIconPath;
                            // The target file takes the name in IconName, not the temporary file's
                            // name, and an existing file of that name is overwritten.
                            toPath = Path.Combine(_cardioTestIconDir, cardioTest.IconName);
                            File.Copy(fromPath, toPath, true);

                            // Finally - set to false since we have now copied the temp file to the real icon path
                            cardioTest.IconChanged = false;
                        }
                    }
                }

                // A false result leaves _savePending set and the sheet open so the user can try
                // again; icons already copied stay in the real folder.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW)) return;

                // If successfully saved to disk
                _savePending = false;
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception ex) { ErrorLogFile.LogException(ex); }
        }

        /// <summary>
        /// Nothing is reverted here; temporary files are removed when the view model is disposed.
        /// </summary>
        private void CancelCardioTest()
        {
            _parent.OnLevel3SheetCancelled();
        }
        #endregion CommandExecutes

        #region Others
        public void OnCardioTestSavePending()
        {
            _savePending = true;
        }
        public bool SavePending
        {
            get { return _savePending; }
        }

        /// <summary>
        /// Delegates to SaveCardioTest, so a successful save through this path also closes the
        /// sheet.
        /// </summary>
        public void SaveSettingsSheet()
        {
            SaveCardioTest();
        }
        #endregion Others

        #endregion Private Helpers

        #region Implement ILoadErrosVM
        public bool IsVMOk { get; set; }
        public ErrorCodeApp LastVMError { get; set; }
        #endregion

        #region IDisposable members
        /// <summary>
        /// Invoked when this object is being removed from the application
        /// and will be subject to garbage collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing, it unregisters first, then deletes the temporary folder with all its
            // files, then disposes the UnitOfWork. A failed folder delete is logged on its own, so
            // it does not stop the UnitOfWork from being released.
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();
                        // Remove temp files if dir exists
                        if (Directory.Exists(_tempCardioTestIconDir))
                        {
                            try { Directory.Delete(_tempCardioTestIconDir, true); }
                            catch (Exception ex) { ErrorLogFile.LogException(ex); }
                        }
                        if (_UoW != null) { _UoW.Dispose(); _UoW = null; }
                    }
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
