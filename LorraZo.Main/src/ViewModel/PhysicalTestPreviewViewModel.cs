/*
 * Wraps one physical test for a preview screen and reads its name, display items and extra tests
 * straight through without copying them. Two lazily built commands report the user's choice back
 * to the parent creation view model. Adding marks the test as included before passing it on, while
 * cancelling passes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    public class PhysicalTestPreviewViewModel : ViewModelBase
    {
        private PhysicalTestViewModel _physicalTest;
        PTCreationViewModelBase _parent;
        private RelayCommand _addPreviewCommand;
        private RelayCommand _cancelPreviewCommand;

        public PhysicalTestPreviewViewModel(PTCreationViewModelBase parent, PhysicalTestViewModel physicalTest)
        {
            _parent = parent;
            _physicalTest = physicalTest;
        }

        #region Properties

        public string Name
        {
            get { return _physicalTest.Name; }
        }

        /// <summary>
        /// Returns the wrapped test's own list, so changes made through it affect the test itself.
        /// </summary>
        public List<DisplayItemViewModel> DisplayItems
        {
            get { return _physicalTest.DisplayItems; }
        }

        public List<ExtraTestViewModel> ExtraTests
        {
            get { return _physicalTest.ExtraTest; }
        }

        public ICommand AddPreviewedTestCommand
        {
            get
            {
                // Built on first read and reused; no can-execute test is supplied.
                if (_addPreviewCommand == null)
                    _addPreviewCommand = new RelayCommand((param) => this.AddPreviewedTest());

                return _addPreviewCommand;
            }
        }
        public ICommand CancelPreviewedTestCommand
        {
            get
            {
                if (_cancelPreviewCommand == null)
                    _cancelPreviewCommand = new RelayCommand((param) => this.CancelPreviewedTest());

                return _cancelPreviewCommand;
            }
        }
        #endregion      // Properties

        #region Privates
        private void AddPreviewedTest()
        {
            //Set the flag that this physical test was added from preview
            _physicalTest.IsIncluded = true;
            // The flag is set first, so the parent already sees the test as included when it
            // handles it.
            _parent.OnPTPreviewAdded(_physicalTest);
        }
        private void CancelPreviewedTest()
        {
            _parent.OnPTPreviewCancelled();
        }
        #endregion      // Privates

        #region IDisposable Members


        /// <summary>
        /// Only the first call to Dispose runs the body; later calls do nothing.
        /// </summary>
        bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    disposed = true;
                }
                catch (Exception ExceptionObj)
                {
                    ErrorLogFile.LogException(ExceptionObj);
                }
                finally
                {
                    // Runs in finally, so the base class is disposed even if the body throws, but
                    // only on the first call.
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
    }
}
