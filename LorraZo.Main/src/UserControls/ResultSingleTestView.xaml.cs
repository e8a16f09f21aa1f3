/*
 * Code-behind for the single test result view that only loads its XAML layout.
 */
using System.Diagnostics.CodeAnalysis;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    public partial class ResultSingleTestView
    {

        public ResultSingleTestView()
        {
            InitializeComponent();
        }
    }
}
