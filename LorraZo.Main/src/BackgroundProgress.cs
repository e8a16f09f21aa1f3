/*
 * Drives a progress bar view model from a BackgroundWorker that does no real work; it only
 * advances a step counter every half second and reports that counter as a percentage. Start resets
 * the bar and launches the worker with the step count. Progress reports set the bar value.
 * Completion, whether normal or cancelled, sends the CLOSE_DIALOG_PROGRESS message. Stop only
 * requests cancellation. The in-progress flag is cleared on completion, so Start is ignored until
 * the previous run has ended.
 */
using System;
using System.ComponentModel;
using System.Threading;

using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;


namespace LorraZo.Main
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Provides a background task for Progress control
    /// </summary>
    public class BackgroundProgress
    {
        #region Public methods

        public BackgroundProgress(ProgressBarVM progressBar, int numSteps)
        {
            _progressBar = progressBar;
            _numSteps = numSteps;
            _isInProgress = false;
            _bgWorker = null;
        }

        public void Start()
        {
            ErrorLogFile.LogRaw("** BackgroundProgress.Start() : THREAD ID: " + Thread.CurrentThread.GetHashCode().ToString());
            // Prevent another process from being started.
            if (_isInProgress)
                return;

            _progressBar.Reset();

            // A new worker is created for each run and receives _numSteps as its argument, because
            // bw_DoWork is static and cannot read instance fields.
            _bgWorker = new BackgroundWorker();
            _bgWorker.DoWork += new DoWorkEventHandler(bw_DoWork);
            _bgWorker.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            _bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            _bgWorker.WorkerReportsProgress = true;
            _bgWorker.WorkerSupportsCancellation = true;
            _bgWorker.RunWorkerAsync(_numSteps);
            _isInProgress = true;
        }

        public void Stop()
        {
            try
            {
                ErrorLogFile.LogRaw("** BackgroundProgress.Stop() : THREAD ID: " + Thread.CurrentThread.GetHashCode().ToString());
                // Cancellation is cooperative: bw_DoWork sees it at its next check, within about
                // half a second, and the completion handler still runs.
                _bgWorker.CancelAsync();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        #endregion // Public methods	

        #region Private methods

        static void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            ErrorLogFile.LogRaw("** BackgroundProgress.bw_DoWork() : THREAD ID: " + Thread.CurrentThread.GetHashCode().ToString());
            int numSteps = (int)e.Argument;
            BackgroundWorker worker = (BackgroundWorker)sender;
            int currentStep = 0;

            // The loop runs at most 600 ticks of 500 ms each, so a run that is never cancelled
            // ends by itself after about 300 seconds.
            for (int i = 0; i < 600; i++)
            {
                if (worker.WorkerReportsProgress)
                {
                    // Example with numSteps 4: the reports go 0, 25, 50, 75, 100, then 25 again,
                    // because Increment wraps the counter from 4 to 1. Progress is reported before
                    // the cancellation check, so one last value can still arrive after Stop.
                    int percentage = (int)((float)(currentStep) / (float)(numSteps) * 100.0f);
                    worker.ReportProgress(percentage);
                }

                // Is the background operation cancelled?
                if (worker.CancellationPending)
                {
                    ErrorLogFile.LogRaw("** BackgroundProgress.CancellationPending() : THREAD ID: " + Thread.CurrentThread.GetHashCode().ToString());
                    e.Cancel = true;
                    return;
                }

                Increment(ref currentStep, numSteps);

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Runs for normal ends, cancellation and worker errors alike. A worker error is logged
        /// rather than rethrown, and the finally block clears the in-progress flag even if
        /// messaging throws.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                ErrorLogFile.LogRaw("** BackgroundProgress.bw_RunWorkerCompleted() : THREAD ID: " + Thread.CurrentThread.GetHashCode().ToString());
                if (e.Error != null)
                {
                    ErrorLogFile.LogException(e.Error);
                }
                Messenger.NotifyColleagues("CLOSE_DIALOG_PROGRESS");
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
            finally
            {
                _isInProgress = false;
            }
        }

        void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                int progressPercentage = e.ProgressPercentage;

                _progressBar.Value = progressPercentage;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// The counter jumps from totalSteps straight to 1, so after the first tick it stays within
        /// 1..totalSteps.
        /// </summary>
        private static void Increment(ref int currentStep, int totalSteps)
        {
            if (currentStep == totalSteps)
                currentStep = 0;

            currentStep++;
        }

        #endregion // Private methods	

        #region Member cariables

        private ProgressBarVM _progressBar;
        private int _numSteps ;
        private bool _isInProgress;
        private BackgroundWorker _bgWorker;

        #endregion // Member cariables	
    }
}
