/*
 * Code-behind for the SettingsLevel1View settings sheet (DataContext SettingsLevel1VM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsLevel1View.xaml
    /// </summary>
    public partial class SettingsLevel1View : UserControl
    {
        public SettingsLevel1View()
        {
            InitializeComponent();
        }
    }
}
