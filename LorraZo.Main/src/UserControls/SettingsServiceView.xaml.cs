/*
 * Code-behind for the service settings view, which only loads its XAML.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using LorraZo.Main.ViewModel;
using LorraZo.Main.ViewModelHelper;

namespace LorraZo.Main.UserControls
{
  /// <summary>
  /// Interaction logic for SettingsServiceView.xaml
  /// </summary>
  public partial class SettingsServiceView : UserControl
  {
    public SettingsServiceView()
    {
      InitializeComponent();
    }
  }
}
