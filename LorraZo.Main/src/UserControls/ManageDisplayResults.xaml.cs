/*
 * Code-behind for the result display settings control, which only loads its layout.
 */
using System.Diagnostics.CodeAnalysis;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    public partial class ManageDisplayResults
    {

        public ManageDisplayResults()
        {
            InitializeComponent();
        }
    }
}
