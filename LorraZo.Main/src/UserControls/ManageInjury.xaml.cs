/*
 * Code-behind for the injury settings panel; it only loads its XAML layout and handles no events
 * of its own.
 */
using System.Windows.Controls;
using System.Windows;

using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageInjury.xaml
    /// </summary>
    public partial class ManageInjury : UserControl
    {
        public ManageInjury()
        {
            InitializeComponent();
        }
    }
}
