/*
 * Represents one exercise in selection lists. The constructor loads the name, the description and
 * the in-gym flag once from the exercise repository and keeps them as read-only values, next to
 * the given exercise and device IDs. Only IsSelected can change and raise a notification. The
 * deletable variant adds a command that hands the row to its owning dialog's
 * OnPhysicalTestExerciseRemoved, which carries out the removal.
 */
using System;
using System.Linq;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ExerciseViewModel : ViewModelBase
    {
        #region Fields

        int _exerciseId;
        int _deviceId;
        string _name;
        string _description;
        Boolean _isSelected;
        bool _inGym;

        #endregion Fields
        #region Constructor

        /// <summary>
        /// Each instance opens and disposes its own unit of work, so building a list performs one
        /// detail lookup per exercise; machineID is only stored as DeviceId, and the details are
        /// looked up by exercise ID alone.
        /// </summary>
        public ExerciseViewModel(int exerID, int machineID)
        {
            _exerciseId = exerID;
            _deviceId = machineID;

            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                ExerciseDetail exerciseDetail = unitOfWork.Exercises.GetExerciseDetail(exerID);

                _name = exerciseDetail.Name;
                _description = exerciseDetail.Description;
                _inGym = exerciseDetail.InGym;
            }
        }

        #endregion Constructor
        #region Public Properties

        public int ExerciseID
        {
            get
            {
                return _exerciseId;
            }
        }

        public int DeviceId
        {
            get
            {
                return _deviceId;
            }
        }        

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// Only the selection changes after construction; equal values return early so no redundant
        /// notification is raised.
        /// </summary>
        public Boolean IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value == _isSelected) return;
                _isSelected = value;
                base.OnPropertyChanged("IsSelected");
            }
        }

        public bool InGym
        {
            get { return _inGym; }
        }

        #endregion Public Properties
    }

    public class ExerciseDeletableViewModel : ExerciseViewModel
    {
        #region Fields
        /// <summary>
        /// The dialog that owns this row and removes it from its collection when asked.
        /// </summary>
        ExerciseDeletableDialogViewModel _parent;
        RelayCommand _deleteExerciseCommand;
        #endregion Fields

        #region Constructor

        public ExerciseDeletableViewModel(ExerciseDeletableDialogViewModel parent, int exerID, int machineID) :
            base(exerID, machineID)
        {
            _parent = parent;
        }

        #endregion Constructor
        #region Commands

        public ICommand DeleteExerciseCommand
        {
            get
            {
                if (_deleteExerciseCommand == null)
                {
                    _deleteExerciseCommand = new RelayCommand
                    (
                        param => DeleteExercise()
                    );
                }

                return _deleteExerciseCommand;
            }
        }

        #endregion Commands
        #region Helpers

        /// <summary>
        /// The row only reports itself; the change to the collection happens in the parent dialog.
        /// </summary>
        private void DeleteExercise()
        {
            // remove from parent dialog collection
            _parent.OnPhysicalTestExerciseRemoved(this);                       
        }

        #endregion Helpers
    }
}
