/*
 * Code-behind for the physical test preview control; it only loads its XAML.
 */
namespace LorraZo.Main.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PhysicalTestPreview.xaml
    /// </summary>
    public partial class PhysicalTestPreview : UserControl
    {
        public PhysicalTestPreview()
        {
            InitializeComponent();
        }
       
    }
}
