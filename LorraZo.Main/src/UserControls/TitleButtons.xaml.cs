/*
 * Code-behind for the title-button user control; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using static LorraZo.Model.Constants;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.UserControls
{
    public partial class TitleButtons : UserControl
    {
        public TitleButtons()
        {
            InitializeComponent();
        }
    }
}
