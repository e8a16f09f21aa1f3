/*
 * Editor version of a list tile that adds commands to remove the whole item or some of its
 * sub-exercises, passing each removal to the owning concept view model. The base constructors do
 * all the loading, and they run their database lookups before the parent is stored.
 */
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using LorraZo.Common;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Used for the editor page and NOT the user display page
    /// </summary>
    public class DisplayItemDeletableViewModel : DisplayItemViewModel
    {
        private PTConceptViewModelBase _parent;
        private RelayCommand _deleteCommand;
        private RelayCommand _deleteExercisesCommand;

        /// <summary>
        /// Constructor
        /// For MachineTest 
        /// </summary>
        /// <param name="machineID"></param>
        /// <param name="exerIDs"></param>
        /// <param name="displayGroup"></param>
        public DisplayItemDeletableViewModel(PTConceptViewModelBase parent, Int32 machineID, List<Int32> exerIDs, GroupViewModel displayGroup) : base(machineID, exerIDs, displayGroup)
        {
            // Every delete path calls this parent, so it must not be null.
            _parent = parent;
        }

        /// <summary>
        /// Constructor
        /// For CardioTest
        /// </summary>
        /// <param name="machineID"></param>
        /// <param name="testID"></param>
        /// <param name="displayGroup"></param>
        public DisplayItemDeletableViewModel(PTConceptViewModelBase parent, Int32 machineID, Int32 testID, GroupViewModel displayGroup) : base(machineID, testID, displayGroup)
        {
            _parent = parent;
        }

        public void OnPhysicalTestExerciseRemoved(ExerciseDeletableViewModel exer)
        {
            // The exercise dialog is built with this item, which lets a removed sub-exercise be
            // reported up to the parent through here.
            _parent.OnPhysicalTestExerciseRemoved(exer);
        }

        public ICommand DeleteCommand
        {
            get
            {
                // Created on first read and cached, so bindings always see the same command
                // instance.
                return _deleteCommand ?? (_deleteCommand = new RelayCommand(param => DeleteItem()));
            }
        }

        public ICommand DeleteExercisesCommand 
        {
            get
            {
                if (_deleteExercisesCommand == null)
                    _deleteExercisesCommand = new RelayCommand(param => DeleteExercises());
                return _deleteExercisesCommand;
            }
        }

        private void DeleteItem()
        {
            _parent.OnPhysicalTestItemRemoved(this);
        }

        private void DeleteExercises()
        {
            // The using block disposes the dialog model as soon as NotifyColleagues returns, so
            // the message handler must have finished with it by then.
            using (ExerciseDeletableDialogViewModel dlg = new ExerciseDeletableDialogViewModel(this, GetExercises(), base.DeviceId))
            {
                Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_TEST_EXERCISE_DELETABLE, dlg);
            }
        }

        private List<Int32> GetExercises()
        {
            // Null when the item has no sub-exercise list, that is, a single exercise or none;
            // otherwise the IDs in list order, skipping null entries.
            if (Exercises == null)
                return null;

            List<Int32> exerIDs = new List<Int32>();

            foreach (ExerciseViewModel item in Exercises)
            {
                if (item != null)
                    exerIDs.Add(item.ExerciseID);
            }

            return exerIDs;
        }
    }
}
