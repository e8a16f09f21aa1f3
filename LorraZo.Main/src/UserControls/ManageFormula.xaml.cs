/*
 * Code-behind for the formula management control; it only loads its XAML layout.
 */
using System.Diagnostics.CodeAnalysis;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageFormula.xaml
    /// </summary>
    public partial class ManageFormula
    {
        public ManageFormula()
        {
            InitializeComponent();
        }
    }
}
