/*
 * Code-behind for an icon user control; the constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.ImageResource
{
    /// <summary>
    /// Interaction logic for ico_Settings.xaml
    /// </summary>
    public partial class ico_Settings : UserControl
    {
        public ico_Settings()
        {
            InitializeComponent();
        }
    }
}
