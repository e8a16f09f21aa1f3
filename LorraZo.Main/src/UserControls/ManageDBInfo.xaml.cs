/*
 * Code-behind that only loads the XAML layout of the database information screen.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{   
    /// <summary>
    /// User Control displaying the DB info.
    /// </summary>
    public partial class ManageDBInfo : UserControl
    {
        #region constructor
        public ManageDBInfo()
        {
            InitializeComponent();
        }
        #endregion
    }
}
