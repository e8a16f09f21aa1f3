/*
 * Code-behind for the ico_Statistics icon user control, whose drawing is defined in XAML;
 * construction only loads that markup.
 */
using System.Windows.Controls;

namespace LorraZo.Main.ImageResource
{
    /// <summary>
    /// Interaction logic for Ico_Statistics.xaml
    /// </summary>
    public partial class ico_Statistics : UserControl
    {
        #region constructors

        public ico_Statistics()
        {
            InitializeComponent();
        }

        #endregion //constructors
    }
}
