/*
 * Code-behind that only loads its markup through InitializeComponent; the paired XAML declares an
 * empty user control.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Security.Permissions;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for StrengthMachineDetailView.xaml
    /// </summary>
    public partial class StrengthMachineDetailView : UserControl
    {
        public StrengthMachineDetailView()
        {
            this.InitializeComponent();
        }


    }
}
