/*
 * Code-behind for the SettingsGymView control; its constructor only loads the layout defined in
 * XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsGymView.xaml
    /// </summary>
    public partial class SettingsGymView : UserControl
    {
        public SettingsGymView()
        {
            InitializeComponent();
        }
    }
}
