/*
 * Makes sure the selected training session is visible whenever the list gets new data. A non-null
 * DataContext attaches a one-shot handler to the list's container generator. Once containers have
 * been generated, that handler detaches itself and scrolls the selected SessionVM into view. Each
 * step is logged, and exceptions are logged instead of being thrown.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
  public partial class TrainingProgramView : UserControl
  {
    public TrainingProgramView()
    {
      InitializeComponent();
    }

    #region Private methods

    private void TrainingProgramListBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      try
      {
        if (e.NewValue != null)
        {
          // A new subscription is added for each non-null DataContext. It is removed only after
          // containers have been generated.
          TrainingProgramListBox.ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGenerator_StatusChanged);
          ErrorLogFile.LogDate("TrainingPrograView: Subscribed to ItemContainerGenerator_StatusChanged event.");
        }
      }
      catch (Exception ex)
      {
        ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : TrainingProgramListBox_DataContextChanged()");
        ErrorLogFile.LogException(ex);
      }
    }

    private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
    {
      if (TrainingProgramListBox == null || TrainingProgramListBox.ItemContainerGenerator == null)
      {
        return;
      }

      // The handler stays subscribed through other generator statuses and waits for
      // ContainersGenerated.
      if (TrainingProgramListBox.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
      {
        try
        {
          // A new delegate built from the same method and target removes the existing
          // subscription, and removing it again in the finally block does nothing.
          TrainingProgramListBox.ItemContainerGenerator.StatusChanged -= new EventHandler(ItemContainerGenerator_StatusChanged);
          ErrorLogFile.LogDate("TrainingPrograView: Unsubscribed from ItemContainerGenerator_StatusChanged event.");

          int index = TrainingProgramListBox.SelectedIndex;
          ErrorLogFile.LogDate("TrainingPrograView:  TrainingProgramListBox.SelectedIndex: " + index);

          // A SelectedIndex of -1, meaning no selection, or an index past the item count skips
          // scrolling.
          if (index >= 0 && index < TrainingProgramListBox.Items.Count)
          {
            ErrorLogFile.LogDate("TrainingPrograView:  Attempt to get Training at SelectedIndex: " + index);

            // Only SessionVM items are scrolled to. Other item types are ignored.
            SessionVM training = TrainingProgramListBox.Items[index] as SessionVM;
            if (training != null)
            {
              ErrorLogFile.LogDate("TrainingPrograView:  Attempt to SCROLL to Training at SelectedIndex: " + index);
              TrainingProgramListBox.ScrollIntoView(training);
            }
          }
        }
        catch (Exception ex)
        {
          ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : ItemContainerGenerator_StatusChanged()");
          ErrorLogFile.LogException(ex);
        }
        finally
        {
          TrainingProgramListBox.ItemContainerGenerator.StatusChanged -= new EventHandler(ItemContainerGenerator_StatusChanged);
          ErrorLogFile.LogDate("TrainingPrograView: Finally Unsubscribed from ItemContainerGenerator_StatusChanged event.");
        }
      }
    }
    #endregion
  }
}
