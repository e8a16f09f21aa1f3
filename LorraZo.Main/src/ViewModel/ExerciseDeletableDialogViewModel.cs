/*
 * Backs a dialog listing one machine's exercises that can be removed from a physical test. The
 * constructor reads the machine's display name for the title and builds one row viewmodel per
 * exercise ID. When a row is removed, it leaves the list and the dialog is told to close once the
 * list is empty. The removal is then passed up to the owning DisplayItemDeletableViewModel.
 * Closing, whether by OK or by emptying the list, goes through the same Messenger notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using System.Collections.ObjectModel;

using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.TransferController;
using LorraZo.DataAccess.Repositories;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Interfaces;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Viewmodel for the dialog listing deletable exercises of a physical test
    /// </summary>
    public class ExerciseDeletableDialogViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Created once in the constructor and exposed directly, so rows removed here disappear
        /// from the bound list at once.
        /// </summary>
        private readonly ObservableCollection<ExerciseDeletableViewModel> _exercises;

        private string _machineName;

        private DisplayItemDeletableViewModel _parent;

        RelayCommand _dialogOkCommand;

        private bool disposed = false;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ExerciseDeletableDialogViewModel class
        /// </summary>
        /// <param name="parent">Parent viewmodel</param>
        /// <param name="exerIDs">Exercises shown in the dialog</param>
        /// <param name="machineID">Machine the exercises belong to</param>
        public ExerciseDeletableDialogViewModel(DisplayItemDeletableViewModel parent, List<int> exerIDs, int machineID)
        {
            _parent = parent;

            // Short-lived unit of work used only for the name lookup. The name is cached, and
            // DisplayName returns it unchanged afterwards.
            using (UnitOfWork uow = new UnitOfWork())
            {
                _machineName = uow.Machines.GetStrengthMachineDisplayName(machineID);
            }

            _exercises = new ObservableCollection<ExerciseDeletableViewModel>();

            // A null ID list yields an empty dialog, and duplicate IDs each get their own row.
            if (exerIDs != null)
            {
                ExerciseDeletableViewModel exer;
                foreach (int s_exerID in exerIDs)
                {
                    exer = new ExerciseDeletableViewModel(this, s_exerID, machineID);
                    if (exer != null)
                    {
                        _exercises.Add(exer);
                    }
                }
            }
        }

        #endregion Configuration

        #region Send messages

        /// <summary>
        /// Exercise was selected to be removed from the test. 
        /// Remove exercise from dialog, and tell PT viewmodel to remove whole machine part.
        /// </summary>
        public void OnPhysicalTestExerciseRemoved(ExerciseDeletableViewModel exer)
        {
            // If exer is not in the list, Remove changes nothing and the count check below sees
            // the same count as before.
            _exercises.Remove(exer);

            // notify colleagues to close dialog when there are no more checkboxes
            if (_exercises.Count <= 0)
            {
                // The close message goes out before the parent is notified, so the parent callback
                // runs after the close request has been sent.
                Messenger.NotifyColleagues("CLOSE_DIALOG_TEST_EXERCISE_DELETABLE");
            }

            // notify physical test that exercise was removed (to remove whole machine part the exercise belongs to)
            _parent.OnPhysicalTestExerciseRemoved(exer);
        }

        #endregion // Send messages

        #region Commands

        /// <summary>
        /// Returns the command that responds to what happens when the user wants to accept the whole dialog changes.
        /// </summary>
        public ICommand DialogOkCommand
        {
            get
            {
                // Created lazily once. OK only closes the dialog, because each removal was already
                // passed on when it happened.
                if (_dialogOkCommand == null)
                    _dialogOkCommand = new RelayCommand(param => OkButton());

                return _dialogOkCommand;
            }
        }
        #endregion // Commands

        #region Properties

        public ObservableCollection<ExerciseDeletableViewModel> Exercises
        {
            get
            {
                return _exercises;
            }
        }

        /// <summary>
        /// Returns the name of the viewmodel for use in user interface. 
        /// Usually used as a title for editor window.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return _machineName;
            }
        }

        #endregion Properties
        
        #region Commands methods

        private void OkButton()
        {
            // notify colleagues to close dialog
            Messenger.NotifyColleagues("CLOSE_DIALOG_TEST_EXERCISE_DELETABLE");
        }

        #endregion Commands methods
        
        #region IDisposable Members

        /// <summary>
        /// Guarded by the disposed flag, so repeated calls do nothing. Messenger unregistration
        /// happens only on explicit disposal, any exception is logged rather than thrown, and the
        /// base Dispose runs in finally either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Free other state (managed objects).
                        // Unregister event listeners
                        Messenger.Unregister(this);
                    }

                    // Mark that the object is now disposed.
                    disposed = true;
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
                }
                finally
                {
                    // Call base class implementation
                    base.Dispose(disposing);
                }
            }
        }
        #endregion IDisposable Members
    }
}
