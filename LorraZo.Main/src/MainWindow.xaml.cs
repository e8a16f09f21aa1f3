/*
 * The program's main window. App.OnStartup creates it with the ApplicationController as DataContext;
 * its content is the controller's CurrentPageViewModel, so each page switch (SetViewModel,
 * GoToPreviousViewModel, GoToHomeViewModel) shows the new page through that page view model's view.
 */
using System.Windows;

namespace LorraZo.Main
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
