/*
 * Code-behind for the test title line control; it only loads its XAML layout.
 */
using System.Diagnostics.CodeAnalysis;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TitleLineTest.xaml
    /// </summary>
    public partial class TitleLineTest
    {
        public TitleLineTest()
        {
            InitializeComponent();
        }
    }
}
