/*
 * Code-behind for a password check window that passes keyboard and password input to a
 * VerifyPwdViewModel held in DataContext. On load it focuses pwdBox, each password change hands
 * the box's SecurePassword to the view model, and certain keys call the view model's button
 * actions. Every handler logs exceptions to ErrorLogFile and swallows them. Input that arrives
 * while DataContext is some other type is ignored.
 */
using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for VerifyPwdDialog.xaml
    /// </summary>
    public partial class VerifyPwdDialog : Window
    {
        public VerifyPwdDialog()
        {
            InitializeComponent();
        }

        //**********************************************
        // Event: Window Loaded
        //**********************************************
        private void windowVerifyPwd_Loaded(object sender, RoutedEventArgs e)
        {

            try
            {
                // A visible box takes focus at once. Otherwise focusing is queued on the
                // dispatcher at Input priority, so it runs after pending higher-priority work and
                // the box gets a chance to become visible first.
                if (pwdBox.IsVisible)
                {
                    pwdBox.Focus();
                    Keyboard.Focus(pwdBox);
                }
                else
                {
                    this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Input,
                        new Action(() =>
                        {
                            pwdBox.Focus();
                            Keyboard.Focus(pwdBox);
                        }
                ));
                }


            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : windowVerifyPwd_Loaded()");
                ErrorLogFile.LogException(ex);
            }

        }

        /// <summary>
        /// When PWD Box changed, update the VerifyPwdController
        /// </summary>
        private void pwdBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model receives the SecurePassword object on every change, never the
                // plain-text Password property.
                System.Security.SecureString securePwd = pwdBox.SecurePassword;
                if (this.DataContext is VerifyPwdViewModel)
                {
                    (this.DataContext as VerifyPwdViewModel).NewPasswordSecure = securePwd;
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : pwdBox_PasswordChanged()");
                ErrorLogFile.LogException(ex);
            }

        }

        //**********************************************
        // Event: Button Key Pressed
        //**********************************************
        private void windowVerifyPwd_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Return calls ButPressReturn, Decimal, Delete or Escape call ButPressDelete, and
                // Multiply or F5 call ButPressReadCC. Other keys are ignored, and e.Handled is
                // never set, so every key keeps routing after this handler.
                if (e.Key == Key.Return)
                {
                    if (this.DataContext is VerifyPwdViewModel)
                    {
                        (this.DataContext as VerifyPwdViewModel).ButPressReturn();
                    }
                }
                else if (e.Key == Key.Decimal || e.Key == Key.Delete || e.Key == Key.Escape)
                {
                    if (this.DataContext is VerifyPwdViewModel)
                    {
                        (this.DataContext as VerifyPwdViewModel).ButPressDelete();
                    }

                }
                else if (e.Key == Key.Multiply || e.Key == Key.F5)
                {
                    if (this.DataContext is VerifyPwdViewModel)
                    {
                        (this.DataContext as VerifyPwdViewModel).ButPressReadCC();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : windowVerifyPwd_KeyDown()");
                ErrorLogFile.LogException(ex);
            }

        }

    }
}
