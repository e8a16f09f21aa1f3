/*
 * Code-behind for the TitleLineTraining user control, which only loads the control's XAML content.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TitleLineTraining.xaml
    /// </summary>
    public partial class TitleLineTraining : UserControl
    {
        public TitleLineTraining()
        {
            InitializeComponent();
        }
    }
}
