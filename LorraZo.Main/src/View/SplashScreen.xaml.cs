/*
 * Code-behind for an empty XAML window; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace LorraZo.Main.View
{
    /// <summary>
    /// Interaction logic for SplashImageWindow.xaml
    /// </summary>
    public partial class SplashImageWindow : Window
    {
        public SplashImageWindow()
        {
            InitializeComponent();
        }
    }
}
