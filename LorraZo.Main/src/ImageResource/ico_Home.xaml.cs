/*
 * Code-behind for an icon user control that only loads its XAML content when it is constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.ImageResource
{
    /// <summary>
    /// Interaction logic for ico_Home.xaml
    /// </summary>
    public partial class ico_Home : UserControl
    {
        public ico_Home()
        {
            InitializeComponent();
        }
    }
}
