/*
 * Code-behind for the TrainingList user control; its constructor only loads the layout defined in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TrainingList.xaml
    /// </summary>
    public partial class TrainingList : UserControl
    {
        public TrainingList()
        {
            InitializeComponent();
 
        }
    }
}
