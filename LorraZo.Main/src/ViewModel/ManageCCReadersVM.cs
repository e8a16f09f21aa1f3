/*
 * Backs the card-reader settings sheet. On construction it logs the readers that the transfer
 * module reports, then marks itself valid. Save runs through the application controller using this
 * view model's own unit of work, and Save is enabled only while _savePending is true. Save and
 * Cancel both close the sheet through the parent settings view model. The parent can also trigger
 * the same save through SaveSettingsSheet. Dispose unregisters messages and releases the unit of
 * work before the base disposal runs.
 */
#region Includes
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using LorraZo.StringResource;
using LorraZo.Model;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.DataAccess.Interfaces;
using LorraZo.Report;
using LorraZo.DBHelper;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Common.Utilities;
using LorraZo.TransferController;
using LorraZo.TransferInterface;
using static LorraZo.Model.Enums;
#endregion  // Includes

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
public class ManageCCReadersVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
{
#region Fields
/// <summary>
/// Parent settings view model; both Save and Cancel call back into it to close this level-3 sheet.
/// </summary>
SettingsViewModel _parent;               // used internally to handle closing
/// <summary>
/// Owned by this view model and released in Dispose.
/// </summary>
protected UnitOfWork _UoW;
bool _savePending;
RelayCommand _saveCCReadersCommand;
RelayCommand _cancelCCReadersCommand;
bool disposed;
#endregion  // Fields

#region Constructor
public ManageCCReadersVM(SettingsViewModel parent)
{
    _parent = parent;

    _UoW = new UnitOfWork();
    _savePending = false;

    // log all CC readers found
    ITransferModule ccModule = Transfer.Instance.TransferModule;
    // A missing module is only logged; construction continues and the view model is still marked
    // OK.
    if (ccModule == null) {
        ErrorLogFile.LogRaw("TransferModule (CCModule) is null.");
    } else {
        ErrorCodeTransferModule ccErr;
        // A null list signals failure, and ccErr then carries the reason that gets logged below.
        List<string> standbyReaders = ccModule.ListTransferModules(out ccErr);
        if (standbyReaders == null) {
            string errStr = StringLibrary.GetErrorCodeTransferModuleString(ccErr);
            ErrorLogFile.LogRaw("Error in ListTransferModules: "+errStr);
        } else {
            ErrorLogFile.LogRaw("CC READERS FOUND: "+standbyReaders.Count);
            if (standbyReaders != null) {
                foreach(string ss in standbyReaders) {
                    ErrorLogFile.LogRaw("   "+ss);
                }
            }
        }
    }
    // Set regardless of whether reader listing succeeded.
    IsVMOk = true;
}
#endregion  // Constructor

#region Properties
#region Base Properties
void RegisterForMessages()
{
    // descendent view model only
}
public void UnregisterMessages()
{
    // Removes every messenger registration held by this instance.
    Messenger.Unregister(this);
}
public void ReregisterForMessages()
{
    this.RegisterForMessages();
}
public override string DisplayName { get { return Strings.Button_SelectReader; } }
#endregion  // Base Properties
#endregion  // Properties

#region Button Commands
public ICommand SaveCCReadersCommand {
    get { 
        if (_saveCCReadersCommand == null) {
            // The CanExecute predicate ties the Save button's enabled state to CanSaveCCReaders.
            _saveCCReadersCommand = new RelayCommand(param => this.SaveCCReaders(), param => this.CanSaveCCReaders);
        }
        return _saveCCReadersCommand;
    }
}
public ICommand CancelCCReadersCommand {
    get { 
        if (_cancelCCReadersCommand == null) {
            _cancelCCReadersCommand = new RelayCommand(param => this.CancelCCReaders());
        }
        return _cancelCCReadersCommand;
    }
}
#endregion  // Button Commands

#region Save / Cancel CC Readers
bool CanSaveCCReaders 
{
    get {return _savePending;}
}
void SaveCCReaders()
{
    try {
        ApplicationController appCtrl = ApplicationController.Instance;
       // When the save fails, the sheet stays open and the pending flag is left unchanged.
       if (appCtrl.SaveUowAndInformUser(_UoW) == false) {
            return;
        }
        _savePending = false;

        _parent.OnLevel3SheetCancelled(); // close window
    }
    catch (Exception ex) {
        Controller.Logger.ErrorLogFile.LogException(ex);
    }
}

void CancelCCReaders()
{
    _parent.OnLevel3SheetCancelled(); // close window
}
#endregion  // Save / Cancel CC Readers


#region ISettingsWorkspaceVM
public bool SavePending { get { return _savePending; } }
public void SaveSettingsSheet() 
{
   // The parent's save path reuses the same save-and-close logic as the button.
   SaveCCReaders();
}
#endregion  // ISettingsWorkspaceVM

#region Validation (View Model)

public bool IsVMOk { get; set; }
public ErrorCodeApp LastVMError { get; set; }

#endregion  // Validation (View Model)

#region IDisposable Members
protected override void Dispose(bool disposing)
{
    // The guard makes repeated Dispose calls no-ops once disposal has completed.
    if (!this.disposed)
    {
    try {
        if (disposing)
        {
            this.UnregisterMessages();
            if (this._UoW != null) {
                this._UoW.Dispose();
                this._UoW = null;
            }

        } // end if disposing

        this.disposed = true;
    }
    catch (Exception ex) 
    {
        Controller.Logger.ErrorLogFile.LogException(ex);
    }
    finally 
    {
            // Runs even if releasing the unit of work throws, so the base class always gets its
            // Dispose call.
            base.Dispose(disposing);
        }    
    }
}
#endregion  // IDisposable Members


    } // end of class
} // end of namespace
