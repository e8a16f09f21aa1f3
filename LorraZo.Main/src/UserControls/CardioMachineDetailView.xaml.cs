/*
 * Code-behind for the cardio machine detail user control; its constructor only loads the layout
 * declared in the matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for CardioMachineDetailView.xaml
    /// </summary>
    public partial class CardioMachineDetailView : UserControl
    {
        #region constructor

        public CardioMachineDetailView()
        {
            InitializeComponent();
        }

        #endregion //constructor
    }
}
