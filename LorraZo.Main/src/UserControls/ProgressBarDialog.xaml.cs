/*
 * Code-behind for the progress bar dialog window; it only loads its XAML.
 */
namespace LorraZo.Main.UserControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ProgressBarDialog.xaml
    /// </summary>
    public partial class ProgressBarDialog : Window
    {
        public ProgressBarDialog()
        {
            this.InitializeComponent();
        }
    }
}
