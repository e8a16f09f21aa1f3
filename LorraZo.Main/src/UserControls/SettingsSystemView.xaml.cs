/*
 * Code-behind for the SettingsSystemView settings sheet (DataContext SettingsSystemVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsSystemView.xaml
    /// </summary>
    public partial class SettingsSystemView : UserControl
    {
        public SettingsSystemView()
        {
            InitializeComponent();
        }
    }
}
