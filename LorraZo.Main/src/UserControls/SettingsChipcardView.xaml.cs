/*
 * Code-behind for the SettingsChipcardView settings sheet (DataContext SettingsChipcardVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsChipcardView.xaml
    /// </summary>
    public partial class SettingsChipcardView : UserControl
    {
        public SettingsChipcardView()
        {
            InitializeComponent();
        }
    }
}
