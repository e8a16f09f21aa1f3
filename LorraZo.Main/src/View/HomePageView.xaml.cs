/*
 * Code-behind for the home page view (DataContext HomePageViewModel); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.View
{
    /// <summary>
    /// Interaction logic for HomePageView.xaml
    /// </summary>
    public partial class HomePageView : UserControl
    {
        public HomePageView()
        {
            InitializeComponent();
        }
    }
}
