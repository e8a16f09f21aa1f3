/*
 * Code-behind for the client mode window.
 */
using System.Windows;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
  public partial class WindowClientMode : Window
  {
    public WindowClientMode()
    {
      InitializeComponent();
    }
  }
}
