/*
 * Code-behind for a user control whose constructor does nothing beyond loading the content defined
 * in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for DisabledConcept.xaml
    /// </summary>
    public partial class DisabledConcept : UserControl
    {
        #region CONSTRUCTOR
        public DisabledConcept()
        {
            InitializeComponent();
        }
        #endregion
    }
}
