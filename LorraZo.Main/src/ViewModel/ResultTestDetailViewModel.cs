/*
 * Wraps a patient's list of test results as one child view model per result, numbered in list
 * order, and keeps one of them selected for the detail view. The constructor builds the children
 * through InitialiseSingleTests, then selects the result with the latest creation date. Any
 * exception there is logged and reported through IsVMOk and LastVMError instead of escaping. The
 * unit of work comes from the parent and is handed to every child, so all of them share it;
 * Dispose releases the children but leaves that unit of work alone. Filter and editability
 * requests are forwarded to the owning ResultTestsViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ResultTestDetailViewModel : ViewModelBase, IContainerTestResult
    {
        /// <summary>
        /// Passed in by the caller and shared with every ResultSingleTestViewModel; this class
        /// never disposes it.
        /// </summary>
        private UnitOfWork _testResultsUoW;
        private readonly Patient _dbPatient;
        private readonly Indication _dbIndication;  //needed because of graph-display, if working on TestResult inside record

        private ObservableCollection<ResultSingleTestViewModel> _testResults;
        private ResultSingleTestViewModel _selectedTestResult;
        private ResultTestsViewModel _parent;

        private RelayCommand _showFilterCommand;

        #region Constructor
        public ResultTestDetailViewModel(ResultTestsViewModel parent, UnitOfWork testResultsUoW, List<TestResult> _dbOrderedTestResults, 
                                                                                                Patient dbPatient, Indication dbIndication)
        {
            try
            {
                _parent = parent;
                _testResultsUoW = testResultsUoW;
                _dbPatient = dbPatient;
                _dbIndication = dbIndication;

                // The children must exist before the selection step that follows, which picks the
                // one with the latest CreationDate. OrderBy is stable, so on equal dates the child
                // later in the list wins, and with no children the selection stays null.
                InitialiseSingleTests(_dbOrderedTestResults, _dbIndication);

                //select last test, order of testsresult (avoid null references)
                if (_testResults != null && _testResults.Count > 0)
                    _selectedTestResult = _testResults.OrderBy(t => t.CreationDate).LastOrDefault();

                // Reached only if building and selecting succeeded; the catch below marks the view
                // model unusable instead of rethrowing.
                this.IsVMOk = true;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);

                this.IsVMOk = false;
                this.LastVMError = ErrorCodeApp.GEN_ERROR;
            }
        }

        private void InitialiseSingleTests(List<TestResult> _dbOrderedTestResults, Indication indication)
        {
            // A fresh empty collection is created even for a null or empty input list, so
            // TestResults is never null after construction.
            _testResults = new ObservableCollection<ResultSingleTestViewModel>();

            if (_dbOrderedTestResults != null)
            {
                if (_dbOrderedTestResults.Count > 0)
                {
                    // Sequence numbers start at 1 and advance only for non-null entries, so the
                    // input [A, null, B] numbers A as 1 and B as 2.
                    int testSeqNr = 1;

                    foreach (TestResult dbTestResult in _dbOrderedTestResults)
                    {
                        if (dbTestResult != null)
                        {
                            ResultSingleTestViewModel resTestVM = new ResultSingleTestViewModel(this, _testResultsUoW, dbTestResult, indication, testSeqNr);
                            if (resTestVM != null)
                                _testResults.Add(resTestVM);

                            testSeqNr++;
                        }
                    }
                }
            }
        }

        #endregion Constructor


        #region ViewModel Properties

        public ObservableCollection<ResultSingleTestViewModel> TestResults
        {
            get { return _testResults; }
        }

        public ResultSingleTestViewModel SelectedTestResult
        {
            get { return _selectedTestResult; }
            set
            {
                // Null is ignored, so the view can never clear the selection once one is set;
                // assigning the same item again raises no change notification.
                if (value == null) return;
                if (value == _selectedTestResult) return;

                _selectedTestResult = value;

                OnPropertyChanged("SelectedTestResult");
            }
        }

        public bool IsResultsEditable
        {
            get { return ((ResultTestsViewModel)_parent).IsThisActiveTrainingProgram; }  //duplicated from resultSingleTestVM
        }

        #endregion ViewModel Properties

        #region ViewModelBase

        public override string DisplayName
        {
            get { return "NEVER USED (ResultTestDetailViewModel)"; }
        }

        #endregion ViewModelBase

        #region IContainerViewModel Members

        public bool IsVMOk { get; set; }
        public ErrorCodeApp LastVMError { get; set; }

        public ICommand ShowFilterCommand
        {
            get
            {
                if (_showFilterCommand == null)
                {
                    // Created on first access and cached, so the view always binds to the same
                    // command instance.
                    _showFilterCommand = new RelayCommand((param) => this.ShowFilter());
                }
                return _showFilterCommand;
            }
        }

        /// <summary>
        /// Forwards to the parent's ShowGraphs; this view model does no filtering itself.
        /// </summary>
        private void ShowFilter()
        {
            ((ResultTestsViewModel)_parent).ShowGraphs();
        }


        #endregion IContainerViewModel Members


        #region IDisposable Members

        private Boolean disposed;

        protected override void Dispose(Boolean disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Each child is disposed before the collection is dropped, and null
                        // entries are skipped.
                        if (_testResults != null)
                        {
                            foreach (var tr in _testResults)
                            {
                                if (tr != null)
                                    tr.Dispose();
                            }

                            _testResults = null;
                        }

                        _selectedTestResult = null;
                    }

                    this.disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // Runs in finally, so the base class is disposed even if a child's Dispose
                    // throws; that exception is only logged.
                    base.Dispose(disposing);
                }
            }
        }


        #endregion IDisposable Members


    }
}
