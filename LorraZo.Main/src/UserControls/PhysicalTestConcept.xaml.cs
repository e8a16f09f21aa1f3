/*
 * Code-behind for the physical test concept (PhysicalTestConceptViewModel); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for PhysicalTestConcept.xaml
    /// </summary>
    public partial class PhysicalTestConcept : UserControl
    {
        public PhysicalTestConcept()
        {
            InitializeComponent();
        }
    }
}
