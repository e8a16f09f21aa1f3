/*
 * Code-behind for the physical test list (PhysicalTestListViewModel: templates, patient favourites); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for PhysicalTestList.xaml
    /// </summary>
    public partial class PhysicalTestList : UserControl
    {
        public PhysicalTestList()
        {
            InitializeComponent();
        }
    }
}
