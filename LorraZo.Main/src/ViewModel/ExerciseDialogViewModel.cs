/*
 * Shows the exercises available on one strength machine in a dialog so the user can tick some. The
 * constructor reads the machine's display name, which becomes DisplayName, and builds one
 * ExerciseViewModel for each given exercise ID. The OK command only sends the close message; the
 * ticked exercises are read back through CountSelected and GetSelectedExerIDs.
 */
using System.Collections.Generic;
using System.Windows.Input;
using LorraZo.StringResource;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// ViewModel for the exercise list dialog
    /// </summary>
    public class ExerciseDialogViewModel : ViewModelBase
    {
        #region Initmembers
        private readonly List<ExerciseViewModel> _exercises;
        private RelayCommand _dialogOkCommand;
        private string _machineName;
        #endregion

        #region Constructors
        /// <summary>
        /// A null ID list gives an empty dialog. Duplicate IDs give duplicate rows, because each ID
        /// is added as given.
        /// </summary>
        public ExerciseDialogViewModel(List<int> exerIDs, int machineID)
        {
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                _machineName = unitOfWork.Machines.GetStrengthMachineDisplayName(machineID);
            }

            _exercises = new List<ExerciseViewModel>();
            if (exerIDs != null)
            {
                ExerciseViewModel exer;
                foreach (int exerID in exerIDs)
                {
                    exer = new ExerciseViewModel(exerID, machineID);
                    if(exer != null)
                        _exercises.Add(exer);
                }
            }
        }

        
        #endregion //Constructors

        #region Commands and Interface

        public ICommand DialogOkCommand
        {
            get
            {
                if (_dialogOkCommand == null)
                    _dialogOkCommand = new RelayCommand(param => OkButton());
                return _dialogOkCommand;
            }
        }
        private void OkButton()
        {
            Messenger.NotifyColleagues("CLOSE_DIALOG_TEST_EXERCISE_LIST");
        }

        public List<ExerciseViewModel> Exercises
        {
            get { return _exercises; }
        }

        public override string DisplayName
        {
            get { return _machineName; }
        }

        /// <summary>
        /// Counts the entries whose IsSelected is true; null entries are skipped.
        /// </summary>
        public int CountSelected()
        {
            int count = 0;
            if(_exercises != null)
            {
                foreach (ExerciseViewModel exer in _exercises)
                {
                    if (exer != null && exer.IsSelected)
                        count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns the IDs of the selected exercises in list order; if none is selected, the list
        /// is empty, never null.
        /// </summary>
        public List<int> GetSelectedExerIDs()
        {
            List<int> retVal = new List<int>();
            if (_exercises != null)
            {
                foreach (ExerciseViewModel exer in _exercises)
                {
                    if (exer != null && exer.IsSelected)
                        retVal.Add(exer.ExerciseID);
                }
            }
            return retVal;
        }

        #endregion 

    }
}
