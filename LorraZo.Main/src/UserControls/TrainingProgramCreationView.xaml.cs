/*
 * Logs how long the training program creation view takes from construction until its Loaded event
 * fires. It writes raw start, end and elapsed entries to the error log.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// View for the creation of training programs; logs the time it takes to load.
    /// </summary>
    public partial class TrainingProgramCreationView : UserControl
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the measured time includes
        /// InitializeComponent and the XAML parsing.
        /// </summary>
        private DateTime startTime = DateTime.Now;

        public TrainingProgramCreationView()
        {
            InitializeComponent();
            ErrorLogFile.LogRaw("  (+++CREATE START : " + this + " Time: " + startTime.TimeOfDay);
        }

        #region logginf
        private void trainingProgramCreationView_Loaded(object sender, RoutedEventArgs e)
        {
            DateTime endTime = DateTime.Now;
            ErrorLogFile.LogRaw("  (+++CREATE END   : " + this + " Time: " + endTime.TimeOfDay);
            // Example: a start at 10:00:00.000 and an end at 10:00:00.250 logs 00:00:00.2500000.
            TimeSpan diff = endTime - startTime;
            ErrorLogFile.LogRaw("  (+++UI TIME  : " + this + " : " + diff.ToString());
        }
        #endregion
    }
}
