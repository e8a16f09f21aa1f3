/*
 * Code-behind that only loads the TrainingOptions markup, which declares an empty user control.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Security.Permissions;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TrainingOptions.xaml
    /// </summary>
    public partial class TrainingOptions : UserControl
    {
        public TrainingOptions()
        {
            this.InitializeComponent();
        }
    }
}
