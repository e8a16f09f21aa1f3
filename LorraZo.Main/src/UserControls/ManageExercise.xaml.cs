/*
 * Code-behind for the exercise list. A double click on an entry sets EditMode on that entry's
 * EquipExerciseViewModel, and the editing itself is left to the view model and its bindings.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{   
    /// <summary>
    /// Lists the strength and cardio exercises; a double click puts an exercise in edit mode.
    /// </summary>
    public partial class ManageExercise : UserControl
    {
        #region constructor
        public ManageExercise()
        {
            InitializeComponent();
        }
        #endregion


        private void ListBoxItemExercise_MouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            try
            {
                // Ignores senders that are not ListBoxItems and items whose data context is not an
                // EquipExerciseViewModel.
                if (!(sender is ListBoxItem)) return;
                EquipExerciseViewModel evm = (sender as ListBoxItem).DataContext as EquipExerciseViewModel;
                if (evm == null) return;
                evm.EditMode = true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failure here does not end the input
                // event with an error.
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : ListBoxItemExercise_MouseDoubleClick()");
                ErrorLogFile.LogException(ex);
            }
        }
    }
}
