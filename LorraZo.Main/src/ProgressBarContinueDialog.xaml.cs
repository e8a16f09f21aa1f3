/*
 * Modeless window for work of unknown length (SHOW_DIALOG_CONTINUE_PROGRESS): its DataContext is a
 * ProgressBarVM whose title and message it shows above a running (indeterminate) bar, since nothing
 * advances the view model's value for this dialog. ApplicationController opens it with Show and
 * closes it on CLOSE_DIALOG_CONTINUE_PROGRESS.
 */
using System.Windows;

namespace LorraZo.Main
{
    public partial class ProgressBarContinueDialog : Window
    {
        public ProgressBarContinueDialog()
        {
            InitializeComponent();
        }
    }
}
