/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageDBAutoBackup.xaml
    /// </summary>
    public partial class ManageDBAutoBackup : UserControl
    {
        #region CONSTRUCOTR

        public ManageDBAutoBackup()
        {
            InitializeComponent();
        }

        #endregion
    }
}
