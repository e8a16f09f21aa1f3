/*
 * Code-behind for a user control that holds a title-button control; the constructor only loads the
 * XAML layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using LorraZo.Common.HelperFunctions;
using LorraZo.Main.ViewModel;


namespace LorraZo.Main.View
{
    /// <summary>
    /// Interaction logic for PhysicalTestCreationView.xaml
    /// </summary>
    public partial class PhysicalTestCreationView
    {
        public PhysicalTestCreationView()
        {
            InitializeComponent();
        }
    }
}
