/*
 * Code-behind that only loads the XAML layout of the client card erase screen.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{   
    /// <summary>
    /// Erases the client card memory.
    /// </summary>
    public partial class ManageCCErase : UserControl
    {
        #region constructor
        public ManageCCErase()
        {
            InitializeComponent();
        }
        #endregion
    }
}
