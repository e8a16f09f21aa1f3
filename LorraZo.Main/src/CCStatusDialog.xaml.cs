/*
 * Modal window for the chip card status (SHOW_DIALOG_CC_STATUS): its DataContext is a
 * CCStatusViewModel, and it shows a success, partly-done or failure mark next to the status text.
 * ApplicationController opens it with ShowDialog and closes it on CLOSE_DIALOG_CC_STATUS.
 */
using System.Windows;

namespace LorraZo.Main
{
    public partial class CCStatusDialog : Window
    {
        public CCStatusDialog()
        {
            InitializeComponent();
        }
    }
}
