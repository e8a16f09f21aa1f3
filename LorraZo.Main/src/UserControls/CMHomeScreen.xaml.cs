/*
 * Keeps keyboard focus on maskDob on the client mode home screen and maps keypad and function keys
 * to CMHomeScreenVM actions. Focus is set when the control loads and each time the
 * CLIENT_MODE_HOME_ACTIVE message arrives. That message may come from another thread, so it is
 * marshalled through the main dispatcher stored in the application properties. Key presses reach
 * the view model only when the DataContext is a CMHomeScreenVM; otherwise they are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.Main.Controls;
using LorraZo.Main.ViewModel;
using System.Threading;
using System.Windows.Threading;
using LorraZo.Common;

namespace LorraZo.Main.UserControls
{   
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Code-behind for CMHomeScreen user control. Identifies when the CTHomeScreen UserControl is visible.
    /// </summary>
    public partial class CMHomeScreen : UserControl
    {
        #region constructor
        public CMHomeScreen()
        {
            this.InitializeComponent();
            // Unloaded removes this registration and Loaded makes it again, so an instance that
            // is unloaded and loaded again still gets the message.
            Messenger.Register(MsgTypes.CLIENT_MODE_HOME_ACTIVE, OnCMHomeScreenActive);
        }
        #endregion

        #region events
        private void CMHome_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops the messenger from calling this control's handler once it leaves the visual
            // tree.
            Messenger.Unregister(this);
        }

        private void CMHome_Loaded(object sender, RoutedEventArgs e)
        {
            Messenger.Unregister(this);
            Messenger.Register(MsgTypes.CLIENT_MODE_HOME_ACTIVE, OnCMHomeScreenActive);
            try
            {
                //regain focus after a couple of milli secs
                if (maskDob.IsVisible)
                {
                    maskDob.Focus();
                    Keyboard.Focus(maskDob);
                }
                else
                {
                    // The queued call runs only once; if maskDob is still not visible by then,
                    // Focus returns false and focus is not retried.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate
                    {
                        maskDob.Focus();
                        Keyboard.Focus(maskDob);
                    }));
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : CMHome_Loaded()");
                ErrorLogFile.LogException(ex);
            }
        }
        #endregion

        #region message handlers
        /// <summary>
        /// Invoked when the client mode home screen becomes active; passes the call on to the UI thread.
        /// </summary>
        private void OnCMHomeScreenActive()
        {
            try
            {
                // The thread id in the log shows which thread delivered the message.
                ErrorLogFile.LogRaw("CMHomeScreen.OnCMHomeScreenActive ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());
                // Without a stored main dispatcher, the message is dropped and focus is not
                // changed.
                if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
                {                    
                    //Back to caling thread to call method which is developed in WPF
                    Dispatcher dispatcher = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                    // Invoke blocks the sending thread until the focus work has finished on the UI
                    // thread.
                    dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                    {
                        UI_OnCMHomeScreenActive();
                    }));
                }

            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : OnCMHomeScreenActive()");
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Same focus rule as the Loaded handler, run on the UI thread.
        /// </summary>
        private void UI_OnCMHomeScreenActive()
        {
            try
            {
                ErrorLogFile.LogRaw("CMHomeScreen.UI_OnCMHomeScreenActive ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());
                //regain focus after a couple of milli secs
                if (maskDob.IsVisible)
                {
                    maskDob.Focus();
                    Keyboard.Focus(maskDob);
                }
                else
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate
                    {
                        maskDob.Focus();
                        Keyboard.Focus(maskDob);
                    }));
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : UI_OnCMHomeScreenActive()");
                ErrorLogFile.LogException(ex);
            }
        }
        #endregion

        private void CMHome_KeyDown(object sender, KeyEventArgs e)
        {
            // WPF reports F10 as a system key, so it is read from SystemKey, not Key; Ctrl+F10
            // leaves client mode.
            if (e.SystemKey == Key.F10 &&
                Keyboard.Modifiers == (ModifierKeys.Control))
            {
                e.Handled = true;
                if (this.DataContext is CMHomeScreenVM) (this.DataContext as CMHomeScreenVM).ButPressExitCM();
            }
            else if (e.SystemKey == Key.F10)
            {
                // A plain F10 is marked handled so it goes no further and nothing else reacts to
                // it.
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                // Enter confirms the current input through the view model.
                if (this.DataContext is CMHomeScreenVM) (this.DataContext as CMHomeScreenVM).ButPressReturn();
            }
            else if (e.Key == Key.Decimal || e.Key == Key.Delete)  //Clear 
            {
                // The keypad's decimal key and Delete both clear the input.
                if (this.DataContext is CMHomeScreenVM) (this.DataContext as CMHomeScreenVM).ButPressDelete();
            }
            else if (e.Key == Key.Multiply || e.Key == Key.F5)   //'F5' will simulate Read command button
            {
                // The keypad's multiply key and F5 both start a client card read.
                if (this.DataContext is CMHomeScreenVM) (this.DataContext as CMHomeScreenVM).ButPressReadCC();
            }
        }

        private void CMHome_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }


    }
}
