/*
 * Code-behind for the strength training protocol control; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TrainingProtStrength.xaml
    /// </summary>
    public partial class TrainingProtStrength : UserControl
    {
        public TrainingProtStrength()
        {
            InitializeComponent();
        }
    }
}
