/*
 * Code-behind that only loads its markup through InitializeComponent; the XAML declares an empty
 * user control.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Security.Permissions;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageLanguage.xaml
    /// </summary>
    public partial class ManageLanguage : UserControl
    {
        public ManageLanguage()
        {
            this.InitializeComponent();
        }
    }
}
