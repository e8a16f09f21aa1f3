/*
 * A status window that closes itself. When it loads, a timer starts, and the timer's first tick
 * stops it, detaches the DataContext and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TimedGeneralStatusDialog.xaml
    /// </summary>
    public partial class TimedGeneralStatusDialog : Window
    {
        private DispatcherTimer dispatcherTimer;

        public TimedGeneralStatusDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // close the dialog automatically after the timeout
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // The timer starts from Loaded, so the five seconds count from when the window has
            // loaded.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 5);    // this step will be performed after 5 seconds 
            dispatcherTimer.Start();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first makes this the only tick, so Close is never reached twice.
            dispatcherTimer.Stop();

            // unbind DataContect to avoid System.InvalidOperationException: Collection was modified; enumeration operation may not execute.
            this.DataContext = null;

            this.Dispatcher.Invoke(new Action(() =>
            {
                Close();
            }), null);
        }

    }
}
