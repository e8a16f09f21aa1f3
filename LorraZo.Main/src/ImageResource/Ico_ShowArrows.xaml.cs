/*
 * Code-behind for a XAML-defined icon control; the constructor only builds its markup.
 */
using System.Windows.Controls;

namespace LorraZo.Main.ImageResource
{
    /// <summary>
    /// Interaction logic for Ico_ShowArrows.xaml
    /// </summary>
    public partial class ico_ShowArrows : UserControl
    {
        public ico_ShowArrows()
        {
            this.InitializeComponent();
        }
    }
}
