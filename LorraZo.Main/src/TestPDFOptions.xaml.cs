/*
 * Dialog window with the options of a test results PDF report: what to include, where to save it
 * and under which name. Its DataContext is the TestPDFOptionsViewModel that ApplicationController
 * sets before ShowDialog; the view model's commands create the report and send the message that
 * closes this window.
 */
using System.Windows;

namespace LorraZo.Main
{
    /// <summary>
    /// Interaction logic for TestPDFOptions.xaml
    /// </summary>
    public partial class TestPDFOptions : Window
    {
        public TestPDFOptions()
        {
            InitializeComponent();
        }
    }
}
