/*
 * Code-behind for the SettingsDatabaseView settings sheet (DataContext SettingsDatabaseVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsDatabaseView.xaml
    /// </summary>
    public partial class SettingsDatabaseView : UserControl
    {
        public SettingsDatabaseView()
        {
            InitializeComponent();
        }
    }
}
