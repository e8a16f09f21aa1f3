/*
 * Code-behind for the keyboard-driven patient list. It turns key presses and double-clicks into
 * calls on the CMPatientListScreenVM held in DataContext. It also restores keyboard focus to the
 * selected row whenever the CLIENT_MODE_PATIENT_LIST_ACTIVE message arrives. The message handler
 * does not assume it runs on the UI thread, so it marshals to a Dispatcher stored in
 * Application.Current.Properties before touching any control. Every handler logs and swallows its
 * own exceptions, so a failure never reaches the message sender or the WPF event system.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using LorraZo.StringResource;

namespace LorraZo.Main.UserControls
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Interaction logic for cmpatientlistscreen.xaml
    /// </summary>
    public partial class CMPatientListScreen : UserControl
    {
        public CMPatientListScreen()
        {
            this.InitializeComponent();
            // Stays registered until Unloaded, and the handler makes no assumption about which
            // thread calls it.
            Messenger.Register(
                "CLIENT_MODE_PATIENT_LIST_ACTIVE",
                new Action(OnCMPatientListScreenActive));
            this.Loaded += CMPatientList_Loaded;
        }

        private void CMPatientList_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Registers again when the control is loaded after an earlier Unloaded; existing
                // registrations are removed first so the handler is never registered twice.
                Messenger.Unregister(this);
                Messenger.Register(
                    "CLIENT_MODE_PATIENT_LIST_ACTIVE",
                    new Action(OnCMPatientListScreenActive));
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : CMPatientList_Loaded()");
                ErrorLogFile.LogException(ex);
            }
        }

        private void CMPatientList_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes this instance's message registrations, pairing with the registration made in
            // the constructor or on Loaded.
            Messenger.Unregister(this);
        }

        private void OnCMPatientListScreenActive()
        {
            try
            {
                ErrorLogFile.LogRaw("CMPatientListScreen.OnCMPatientListScreenActive ThreadID: "
                                        + Thread.CurrentThread.GetHashCode().ToString());

                // If no dispatcher has been stored under this key, the message is ignored and
                // focus is not restored.
                if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
                {
                    Dispatcher dispatcher = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                    // Invoke is synchronous, so the sender waits until focus has been applied on
                    // the dispatcher's thread.
                    dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => UI_OnCMPatientListScreenActive()));
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : OnCMPatientListScreenActive()");
                ErrorLogFile.LogException(ex);
            }
        }

        private void UI_OnCMPatientListScreenActive()
        {
            try
            {
                ErrorLogFile.LogRaw("CMPatientListScreen.UI_OnCMPatientListScreenActive ThreadID: "
                                        + Thread.CurrentThread.GetHashCode().ToString());

                // Read once into a local so the deferred branch focuses the row that was selected
                // when the message arrived, even if the selection changes before it runs.
                int idx = this.listboxPatientNames.SelectedIndex;
                if (this.listboxPatientNames.IsVisible)
                {
                    // ContainerFromIndex returns null when no container exists for that row, and
                    // focus is then left where it was.
                    ListBoxItem item = this.listboxPatientNames.ItemContainerGenerator.ContainerFromIndex(idx) as ListBoxItem;
                    if (item != null)
                    {
                        // Both calls are made so the row gets logical focus within its scope as
                        // well as the keyboard focus that Enter and the other keys act on.
                        item.Focus();
                        Keyboard.Focus(item);
                    }
                }
                else
                {
                    // While the list is hidden its row containers may not exist yet. Queuing at
                    // Input priority lets pending Render and Loaded work, which the dispatcher
                    // runs before Input, finish first, and only then is the container looked up.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() =>
                    {
                        ListBoxItem item = this.listboxPatientNames.ItemContainerGenerator.ContainerFromIndex(idx) as ListBoxItem;
                        if (item != null)
                        {
                            item.Focus();
                            Keyboard.Focus(item);
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : UI_OnCMPatientListScreenActive()");
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Runs in the tunneling phase, before the ListBox sees the key, so marking a key handled
        /// stops the list's own handling. Keys are consumed only when the DataContext is a
        /// CMPatientListScreenVM; otherwise they pass through. Numpad and main-keyboard keys are
        /// both accepted: Add or OemPlus goes forward, Subtract or OemMinus goes back, and Decimal,
        /// Delete and Escape all trigger the delete action.
        /// </summary>
        private void CMPatientList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    if (this.DataContext is CMPatientListScreenVM)
                    {
                        // Handled is set before the call, so the key stays consumed even if the
                        // view model throws.
                        e.Handled = true;
                        (this.DataContext as CMPatientListScreenVM).ButPressReturn();
                    }
                }
                else if (e.Key == Key.Decimal || e.Key == Key.Delete || e.Key == Key.Escape)
                {
                    if (this.DataContext is CMPatientListScreenVM)
                    {
                        e.Handled = true;
                        (this.DataContext as CMPatientListScreenVM).ButPressDelete();
                    }
                }
                else if (e.Key == Key.Add || e.Key == Key.OemPlus)
                {
                    if (this.DataContext is CMPatientListScreenVM)
                    {
                        e.Handled = true;
                        (this.DataContext as CMPatientListScreenVM).ButPressNext();
                    }
                }
                else if (e.Key == Key.Subtract || e.Key == Key.OemMinus)
                {
                    if (this.DataContext is CMPatientListScreenVM)
                    {
                        e.Handled = true;
                        (this.DataContext as CMPatientListScreenVM).ButPressPrevious();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : CMPatientList_PreviewKeyDown()");
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Attached to every row through the item container style in the XAML. It forwards only
        /// when the view model already has a SelectedPatient, so OnPatientDoubleClick never runs
        /// against an empty selection.
        /// </summary>
        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            try
            {
                ErrorLogFile.LogDate("DoubleClick Patient");
                CMPatientListScreenVM vm = this.DataContext as CMPatientListScreenVM;
                if (vm != null)
                {
                    CMPatientNameViewModel pat = vm.SelectedPatient;
                    if (pat != null)
                    {
                        vm.OnPatientDoubleClick();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : ListBoxItem_MouseDoubleClick()");
                ErrorLogFile.LogException(ex);
            }
        }

    }
}
