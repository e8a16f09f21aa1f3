/*
 * Code-behind for the password-change window. On load it moves keyboard focus into the password
 * box. On every change it copies the box's secure password into a ChangePwdViewModel DataContext,
 * and it maps keys to that view model's return and delete actions. Each handler logs and swallows
 * its own exceptions, and does nothing when the DataContext is some other type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using LorraZo.Main.ViewModel;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ChangePwdDialog.xaml
    /// </summary>
    public partial class ChangePwdDialog : Window
    {
        public ChangePwdDialog()
        {
            InitializeComponent();
        }

        private void windowChangePwd_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the box is not yet visible when Loaded fires, focusing is deferred to a
                // dispatcher call at Input priority. That priority is lower than Render and
                // Loaded, so the call runs after pending layout and rendering, when the box can
                // take focus.
                if (clientModePwd.IsVisible)
                {
                    // Focus sets logical focus and Keyboard.Focus sets keyboard focus; both are
                    // set so that typing goes straight into the box.
                    clientModePwd.Focus();
                    Keyboard.Focus(clientModePwd);
                }
                else
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate()
                    {
                        clientModePwd.Focus();
                        Keyboard.Focus(clientModePwd);
                    }));
                }

            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : windowChangePwd_Loaded()");
                ErrorLogFile.LogException(ex);
            }
        }

        private void clientModePwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model receives the SecurePassword rather than a plain string, once for
                // every change.
                if (DataContext is ChangePwdViewModel)
                    (DataContext as ChangePwdViewModel).NewPasswordSecure = clientModePwd.SecurePassword;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : clientModePwd_PasswordChanged()");
                ErrorLogFile.LogException(ex);
            }
        }

        private void windowChangePwd_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter or Return triggers the view model's return action, and Decimal, Delete and
                // Escape all trigger its delete action; any other key is ignored.
                if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    if (DataContext is ChangePwdViewModel)
                    {
                        (DataContext as ChangePwdViewModel).ButPressReturn();
                    }
                }
                else if (e.Key == Key.Decimal || e.Key == Key.Delete || e.Key == Key.Escape)
                {
                    if (DataContext is ChangePwdViewModel)
                    {
                        (DataContext as ChangePwdViewModel).ButPressDelete();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : windowChangePwd_KeyDown()");
                ErrorLogFile.LogException(ex);
            }
        }
    }
}
