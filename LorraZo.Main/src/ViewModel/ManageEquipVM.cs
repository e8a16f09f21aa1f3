/*
 * Equipment settings sheet. At construction it loads strength and cardio machines through its own
 * UnitOfWork, builds the icon master directory from two system settings, creates a Temp subfolder
 * for icons the user picks, and wraps each machine in an EquipViewModel that gets both
 * directories. Child view models call OnEquipSavePending when something changes, which enables
 * Save. Saving first copies each changed, valid icon from the temp folder into the master folder
 * and then commits the UnitOfWork, after which the parent closes the sheet. Dispose unregisters
 * messages, deletes the temp folder with all its contents and disposes the UnitOfWork.
 */
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageEquipVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        private SettingsViewModel _parent;

        /// <summary>
        /// Owned by this sheet for its whole life: SaveEquip commits it and Dispose releases it.
        /// </summary>
        protected UnitOfWork _UoW;

        /// <summary>
        /// True once a child reports a change; cleared only by a successful save. Controls whether
        /// the Save command is enabled.
        /// </summary>
        private bool _savePending;

        private string _machineIconDir;     // master icon source from DB
        private string _tempMachineIconDir;  // when selected by user

        private List<EquipViewModel> _machinesStrength;
        private List<EquipViewModel> _machinesCardio;

        public ManageEquipVM(SettingsViewModel parent)
        {
            _parent = parent;

            _UoW = new UnitOfWork();

            _savePending = false;

            List<Machine> dbMachinesStrength = null;
            List<Machine> dbMachinesCardio = null;

            _machineIconDir = "";

            try
            {
                dbMachinesStrength = _UoW.Machines.Entire_GetMachinesOfType(TypeDevice.STRENGTH);
                dbMachinesCardio = _UoW.Machines.Entire_GetMachinesOfType(TypeDevice.CARDIO);
                // The directory is the PATH setting, a backslash, then the NAME setting. If any
                // read throws, the error is logged, the directory stays empty and both machine
                // lists stay null.
                _machineIconDir = _UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.IMAGE_PATH) + "\\" + _UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.MACHINE_ICON_DIR);
            }
            catch (Exception exc)
            {
                ErrorLogFile.LogException(exc);
            }

            // The temp folder is a Temp subfolder of the master icon directory, and stays empty
            // when the master directory could not be read.
            _tempMachineIconDir = string.IsNullOrEmpty(_machineIconDir) ? "" : _machineIconDir + "\\Temp";

            if (!Directory.Exists(_tempMachineIconDir))
            {
                try
                {
                    // A failure to create the folder is swallowed, so the sheet still loads.
                    Directory.CreateDirectory(_tempMachineIconDir);
                }
                catch
                {
                }
            }

            _machinesStrength = new List<EquipViewModel>();

            #region Handle machine lists
            if (dbMachinesStrength != null)
            {
                foreach (Machine m in dbMachinesStrength)
                {
                    if (m != null)
                    {
                        // Each child gets this sheet as its parent, so it can call
                        // OnEquipSavePending, and it gets both directories for loading and staging
                        // icons.
                        EquipViewModel newVM = new EquipViewModel(this, m, _machineIconDir, _tempMachineIconDir);

                        if (newVM != null)
                        {
                            _machinesStrength.Add(newVM);
                        }
                    }
                }
            }

            // Both lists are always created, so the properties never return null even when loading
            // failed.
            _machinesCardio = new List<EquipViewModel>();

            if (dbMachinesCardio != null)
            {
                foreach (Machine m in dbMachinesCardio)
                {
                    if (m != null)
                    {
                        EquipViewModel newVM = new EquipViewModel(this, m, _machineIconDir, _tempMachineIconDir);

                        if (newVM != null)
                        {
                            _machinesCardio.Add(newVM);
                        }
                    }
                }
            }
            #endregion

            // Set to true even when the database read above failed and the lists are empty.
            IsVMOk = true;
        }

        #region Message handling

        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            // Removes every messenger subscription held by this instance; Dispose calls it first.
            Messenger.Unregister(this);
        }

        /// <summary>
        /// In some cases its possible to unsubscribe to messages in order to eliminate cases where server
        /// and client is in an unpredictable state (this is the case in ProfileVM for example)
        /// </summary>
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
        #endregion
      
        public List<EquipViewModel> MachinesStrength
        { 
            get { return _machinesStrength; }
        }

        public List<EquipViewModel> MachinesCardio
        { 
            get { return _machinesCardio; }
        }

        #region Public interface

        /// <summary>
        /// Returns the string used for this ViewModels part of the Tabheader in workspace.
        /// </summary>
        public override string DisplayName
        {
            get { return Strings.Button_Equipment; }
        }

        #endregion

        #region Commands (SaveEquipCommand, CancelEquipCommand)
        RelayCommand _saveEquipCommand;

        public ICommand SaveEquipCommand
        {
            get
            {
                if (_saveEquipCommand == null)
                    _saveEquipCommand = new RelayCommand(
                        param => SaveEquip(),
                        param => CanSaveEquip
                       );
                return _saveEquipCommand;
            }
        }

        RelayCommand _cancelEquipCommand;

        public ICommand CancelEquipCommand
        {
            get
            {
                if (_cancelEquipCommand == null)
                    _cancelEquipCommand = new RelayCommand(
                        param => CancelEquip()
                       );
                return _cancelEquipCommand;
            }
        }
        #endregion

        #region Commands (Save, Cancel, CanSave)

        /// <summary>
        /// Used as the Save command's can-execute check, so Save is enabled only while a change is
        /// pending.
        /// </summary>
        private bool CanSaveEquip
        {
            get { return _savePending; }
        }

        /// <summary>
        /// Saves any equip changes to the database if there a change request is pending.
        /// </summary>
        private void SaveEquip()
        {
            try
            {
                #region Handle candidates for new icons

                string source;
                string destination;

                if (_machinesStrength != null)
                {
                    foreach (EquipViewModel equip in _machinesStrength)
                    {
                        #region Put new icon into put new icon master folder
                        // Only icons that are both changed and valid are copied, overwriting any
                        // file of the same IconName in the master folder. The flag is then cleared
                        // so a later save does not copy the same icon again.
                        if (equip.IconChanged && equip.ContainsValidIcon)
                        {
                            source = equip.TempIconPath;
                            destination = Path.Combine(_machineIconDir, equip.IconName);
                            System.IO.File.Copy(source, destination, true);
                            equip.IconChanged = false;
                        }
                        #endregion
                    }
                }
                if (_machinesCardio != null)
                {
                    foreach (EquipViewModel equip in _machinesCardio)
                    {
                        #region Put new icon into put new icon master folder
                        if (equip.IconChanged && equip.ContainsValidIcon)
                        {
                            source = equip.TempIconPath;
                            destination = Path.Combine(_machineIconDir, equip.IconName);
                            System.IO.File.Copy(source, destination, true);
                            equip.IconChanged = false;
                        }
                        #endregion
                    }
                }

                #endregion

                // Icons are copied before the database commit. If SaveUowAndInformUser returns
                // false, the icon files are already in the master folder while the save stays
                // pending and the sheet stays open.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                { return; }

                _savePending = false;
                _parent.OnLevel3SheetCancelled();       //clear the settings sheet. dont ask user. data is saved already.
            }
            catch (Exception exc)
            {
                // An exception from copying or committing is only logged; the pending flag stays
                // set and the sheet stays open.
                ErrorLogFile.LogException(exc);
            }
        }

        /// <summary>
        /// Cancels any changes to the database if there a change request is pending.
        /// Changes may be registered since ManageEquip was loaded last or since last save or cancel.
        /// </summary>
        private void CancelEquip()
        {
            // Only asks the parent to close the sheet; the UnitOfWork is not reverted here.
            _parent.OnLevel3SheetCancelled();
        }

        /// <summary>
        /// Called directly by EquipViewModel if user has made any changes.
        /// </summary>
        public void OnEquipSavePending()
        {
            // Once set, this stays true until SaveEquip succeeds.
            _savePending = true;
        }

        #endregion

        #region ISettingsLevel3VM
        /// <summary>
        /// Indicates whether changes are pending for current sheet.
        /// Applies only to the level 3 sheets not Profile and System which passes directly to level 2 sheets.
        /// </summary>
        public bool SavePending
        {
            get { return _savePending; }
        }

        /// <summary>
        /// This should be refactored and commands should probably be located all in this interface.
        /// Can currently only be called when the sheet is visible
        /// </summary>
        public void SaveSettingsSheet()
        {
            // Runs the same path as the Save command but skips the CanSaveEquip check, so it also
            // runs when nothing is pending.
            SaveEquip();
        }
        #endregion

        #region ISettingsWorkspace
        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }
        #endregion

        #region Dispose new/remove

        bool disposed = false;

        /// <summary>
        /// Dispose data binding sources registered in this class and dispose 
        /// lower level ViewModels.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        #region Handle messages  (unregister, if any)
                        // Messages are unregistered first, then the temp icons are deleted, then
                        // the UnitOfWork is released.
                        UnregisterMessages();
                        #endregion

                        #region Remove temp icon(s)
                        if (Directory.Exists(_tempMachineIconDir))
                        {
                            try
                            {
                                // A failed delete is logged, and disposal still goes on to release
                                // the UnitOfWork.
                                Directory.Delete(_tempMachineIconDir, true);    // recursive delete
                            }
                            catch(Exception exc)
                            {
                                ErrorLogFile.LogException(exc);
                            }
                        }
                        #endregion

                        #region Handle UoW (Dispose DbContext (repositories: Machine))
                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            // Set to null so a repeated Dispose does not touch the released
                            // UnitOfWork.
                            _UoW = null;
                        }
                        #endregion
                    }
                    this.disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);  // dispose should not ordinarly throw exceptions, so just log in error file
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
        #endregion
    }
}
