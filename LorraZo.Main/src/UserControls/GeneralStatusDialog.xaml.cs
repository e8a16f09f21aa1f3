/*
 * Code-behind for the status dialog. It loads the XAML, logs which thread created the dialog and
 * forwards the Return key to the view model.
 */
namespace LorraZo.Main.UserControls
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using static LorraZo.Controller.Logger;
    using System.Threading;
    using LorraZo.Main.ViewModel;

    /// <summary>
    /// Interaction logic for GeneralStatusDialog.xaml
    /// </summary>
    public partial class GeneralStatusDialog
    {
        public GeneralStatusDialog()
        {
            InitializeComponent();
            // The hash code of the creating thread is logged so dialog creation can be traced to
            // its thread; a WPF window belongs to the thread that built it.
            ErrorLogFile.LogRaw(@"GeneralStatusDialog() constructor ThreadID: " + Thread.CurrentThread.GetHashCode());
        }

        /// <summary>
        /// ENTER button equals OK.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return is handled, and only when the data context is a GeneralStatusViewModel;
            // all other keys and contexts are ignored.
            if (e.Key == Key.Return)
            {
                if (this.DataContext is GeneralStatusViewModel)
                {
                    (this.DataContext as GeneralStatusViewModel).ButPressReturn();
                }
            }
        }
    }
}
