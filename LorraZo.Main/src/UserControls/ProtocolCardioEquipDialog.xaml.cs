/*
 * Code-behind for the ProtocolCardioEquipDialog window; its constructor only loads the
 * XAML-defined window content.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ProtocolCardioEquipDialog.xaml
    /// </summary>
    public partial class ProtocolCardioEquipDialog : Window
    {
        public ProtocolCardioEquipDialog()
        {
            InitializeComponent();
        }
    }
}
