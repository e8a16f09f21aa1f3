/*
 * Code-behind for the disabled training control, which only builds itself from its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for DisabledTraining.xaml
    /// </summary>
    public partial class DisabledTraining : UserControl
    {
        public DisabledTraining()
        {
            InitializeComponent();

        }
    }
}
