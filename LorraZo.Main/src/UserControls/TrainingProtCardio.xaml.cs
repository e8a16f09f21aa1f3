/*
 * Code-behind for the cardio training protocol control; it only loads its XAML.
 */
namespace LorraZo.Main.UserControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TrainingProtCardio.xaml
    /// </summary>
    public partial class TrainingProtCardio : UserControl
    {
        public TrainingProtCardio()
        {
            this.InitializeComponent();
        }
    }
}
