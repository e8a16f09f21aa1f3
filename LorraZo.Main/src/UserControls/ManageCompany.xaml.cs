/*
 * Code-behind for the company settings control; it only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageCompany.xaml
    /// </summary>
    public partial class ManageCompany : UserControl
    {
        public ManageCompany()
        {
            InitializeComponent();
        }

    }
}
