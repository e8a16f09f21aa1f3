/*
 * Dialog window with the options of a training results PDF report: what to include, where to save
 * it and under which name. Its DataContext is the TrainingPDFOptionsViewModel that
 * ApplicationController sets before ShowDialog; the view model's commands create the report and
 * send the message that closes this window.
 */
using System.Windows;

namespace LorraZo.Main
{
    /// <summary>
    /// Interaction logic for TrainingPDFOptions.xaml
    /// </summary>
    public partial class TrainingPDFOptions : Window
    {
        public TrainingPDFOptions()
        {
            InitializeComponent();
        }
    }
}
