#region Includes
using System;
using System.Collections.Generic;
using System.Windows;
using LorraZo.StringResource;
using LorraZo.Model;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.DataAccess.Interfaces;
using LorraZo.Report;
using LorraZo.DBHelper;
using LorraZo.Main.ViewModelHelper;
#endregion  // Includes

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
public class ResultTestsViewModel : ViewModelBase, IPatientWorkspaceViewModel
{
#region Fields
bool _areGraphsVisible;

ResultTestDetailViewModel _testDetail;
ResultTestFilterViewModel _testGraphs;
UnitOfWork _testResultsUoW;
PatientDetailsViewModel _parent;
bool disposed;
#endregion  // Fields

#region Constructor
public ResultTestsViewModel(PatientDetailsViewModel parent, int patientID, int indicationID) 
{
    if (patientID <= 0) {
        ErrorLogFile.LogDate("ResultTestsViewModel(): patientID = "+patientID);
        this.IsVMOk = false;
        this.LastVMError = ErrorCodeApp.NO_PATIENT_SELECTED;
        return;
    }
    if (indicationID <= 0) {
        ErrorLogFile.LogDate("ResultTestsViewModel(): indicationID = "+indicationID);
        this.IsVMOk = false;
        this.LastVMError = ErrorCodeApp.NO_IND_SELECTED;
        return;
    }

    try { 
        _parent = parent;

        _testResultsUoW = new UnitOfWork();

        // need list of test results for patient & indication ordered by visit date
        List<TestResult> dbOrderedTestResults = null;  

        ErrorCodeApp testRetrievalError = _testResultsUoW.TestResults.GetDateOrderedTestResultsByIndID(indicationID, out dbOrderedTestResults);
        if (testRetrievalError != ErrorCodeApp.NONE) {
            this.IsVMOk = false;
            this.LastVMError = testRetrievalError;
            return;
        }
        if (dbOrderedTestResults == null) {
            ErrorLogFile.LogDate("ResultTestsViewModel(): _dbOrderedTestResults == null");
            this.IsVMOk = false;
            this.LastVMError = ErrorCodeApp.DB_NO_TEST_RESULTS;
            return;
        }
        
        // Need to know gender to determine CP value
        Patient currentPatient= _testResultsUoW.Patients.GetByPrimaryKey(patientID);
        if (currentPatient == null) {
            return;
        }

        Indication ind = _testResultsUoW.Indications.GetByPrimaryKey(indicationID);

        _areGraphsVisible = false;

         _testDetail = new ResultTestDetailViewModel(this, _testResultsUoW, dbOrderedTestResults, currentPatient, ind);

        if (!_testDetail.IsVMOk) {
            this.IsVMOk = false;
            this.LastVMError = _testDetail.LastVMError;
            return;
        }

        _testGraphs = new ResultTestFilterViewModel(this, _testResultsUoW, dbOrderedTestResults, currentPatient, ind);

        if (!_testGraphs.IsVMOk) {
            this.IsVMOk = false;
            this.LastVMError = _testGraphs.LastVMError;
            return;
        }
        this.IsVMOk = true;
    }
    catch (Exception ex) {
        ErrorLogFile.LogException(ex);
        this.IsVMOk = false;
        this.LastVMError = ErrorCodeApp.GEN_EXCEPTION;
    }
}

#endregion  // Constructor

#region Properties

#region "Are Graphs Visible?" Property

/// <summary>
/// Returns a value indicating if the graphs are visible or not.
/// </summary> 
public bool AreGraphsVisible
{ 
    get { return _areGraphsVisible; } 
    set 
    {
        if (value == _areGraphsVisible) { return; }

        _areGraphsVisible = value;
        this.OnPropertyChanged("AreGraphsVisible");
        this.OnPropertyChanged("TestDetail");
        this.OnPropertyChanged("TestGraphs");

        return;
    }
}
#endregion  // "Are Graphs Visible?" Property

/// <summary>
/// Returns the Test View Model, or null, depending if the Graphs are being 
/// shown, or the current workspace. 
/// </summary>
public ResultTestDetailViewModel TestDetail
{
    get 
    { 
        return AreGraphsVisible? null : _testDetail; 
    }
   
}
/// <summary>
/// Returns the Filter View Model, or null, depending if the Graphs are being 
/// shown, or the current workspace. 
/// </summary>
public ResultTestFilterViewModel TestGraphs
{
    get 
    { 
        return AreGraphsVisible? _testGraphs : null; 
    }
 }

/// <summary>
/// Returns the current indication (program) ID.
/// </summary> 
public int SelectedIndicationID 
{ 
    get { return _parent.SelectedIndicationID; } 
}

public bool IsThisActiveTrainingProgram 
{
    get {return _parent.ActiveIndicationID == SelectedIndicationID;}
}

#region Validation (View Model)

public bool IsVMOk { get; set; }
public ErrorCodeApp LastVMError { get; set; }

#endregion  // Validation (View Model)
#endregion  // Properties

#region Methods

/// <summary>
/// Makes the Graphs visible.
/// </summary>
public void ShowGraphs()
{
    this.AreGraphsVisible = true;
}

/// <summary>
/// Makes the Graphs invisible.
/// </summary>
public void GoBackToOverview()
{
    this.AreGraphsVisible = false;
}

#endregion // Methods
#region IPatientWorkspaceViewModel
public bool PatientSavePending {get { return false; } 
    set { return;}
}
public bool IsValid {get {return true;}}
public void SaveSheet() {
    // nothing to save
}
public void OnMovingToSheet() {
    // nothing to do
}
#endregion

#region IDisposable Members
protected override void Dispose(bool disposing)
{
 if (!this.disposed)
    {
    try {
        if (disposing)
        {
            // Dispose sub view model objects (that contain Repositories)  
            if (this._testDetail != null) {
                this._testDetail.Dispose();
                this._testDetail = null;
            }
            if (this._testGraphs != null) {
                this._testGraphs.Dispose();
                this._testGraphs = null;
            }

            // Dispose all repositories created by this view model class
            if (this._testResultsUoW != null) {
                this._testResultsUoW.Dispose();
                this._testResultsUoW = null;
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
            base.Dispose(disposing);
        }    
    }
}
#endregion  // IDisposable Members

} // end of class ResultTestsViewModel
} // end of namespace LorraZo.Main.ViewModel
