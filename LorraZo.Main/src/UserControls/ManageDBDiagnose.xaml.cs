/*
 * Code-behind for the database diagnosis control; it only loads XAML.
 */
namespace LorraZo.Main.UserControls
{
    using System.Windows.Controls;

    public partial class ManageDBDiagnose : UserControl
    {
        public ManageDBDiagnose()
        {
            this.InitializeComponent();
        }
    }
}
