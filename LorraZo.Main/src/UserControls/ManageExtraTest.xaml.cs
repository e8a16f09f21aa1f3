/*
 * Code-behind for the extra-test settings panel. A ListBoxItem style sends double-clicks here, and
 * each double-click switches the clicked ExtraViewModel item into edit mode. Exceptions are logged
 * together with the handler name rather than passed on.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageExtraTest.xaml
    /// </summary>
    public partial class ManageExtraTest : UserControl
    {
        public ManageExtraTest()
        {
            InitializeComponent();
        }

		private void ListBoxItemExtraTest_MouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			try
			{
				if (!(sender is ListBoxItem))
					return;

				// Items whose DataContext is not an ExtraViewModel are ignored.
				ExtraViewModel vm = (sender as ListBoxItem).DataContext as ExtraViewModel;
				if (vm == null)
					return;

				// trigger
				vm.EditMode = true;

			}
			catch (Exception ex)
			{
				ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : " + "ListBoxItemExtraTest_MouseDoubleClick()");
				ErrorLogFile.LogException(ex);
			}
		}
    }
}
