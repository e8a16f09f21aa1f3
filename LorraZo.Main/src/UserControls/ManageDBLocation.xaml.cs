/*
 * Code-behind for the database location settings control, which only loads its layout.
 */
using System.Diagnostics.CodeAnalysis;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    public partial class ManageDBLocation
    {

        public ManageDBLocation()
        {
            InitializeComponent();
        }
    }
}
