/*
 * Code-behind for the cardio test management list: double-clicking a list item puts that item's
 * CardioTestViewModel into edit mode.
 */
using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageCardioTest.xaml
    /// </summary>
    public partial class ManageCardioTest : UserControl
    {
        public ManageCardioTest()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Switch the cardio test to edit mode on double click
        /// </summary>
        private void ListBoxItemCardioTest_MouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            try
            {
                // A sender that is not a ListBoxItem, or an item whose DataContext is not a
                // CardioTestViewModel, is ignored without error.
                if (sender is ListBoxItem == false)
                    return;

                CardioTestViewModel viewModel = (sender as ListBoxItem).DataContext as CardioTestViewModel;
                if (viewModel == null)
                    return;

                viewModel.EditMode = true;
            }
            catch (Exception e)
            {
                // Errors are logged with the handler name and not rethrown, so a failed double
                // click leaves the screen running.
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : ListBoxItemCardioTest_MouseDoubleClick()");
                ErrorLogFile.LogException(e);
            }
        }
    }
}
