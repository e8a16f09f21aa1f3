/*
 * Code-behind for the SettingsClinicalView settings sheet (DataContext SettingsClinicalVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsClinicalView.xaml
    /// </summary>
    public partial class SettingsClinicalView : UserControl
    {
        public SettingsClinicalView()
        {
            InitializeComponent();
        }
    }
}
