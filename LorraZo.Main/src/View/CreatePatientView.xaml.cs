/*
 * Code-behind for a view whose markup hosts a single TitleButtons control; the constructor only
 * loads that markup.
 */
using System.Windows.Controls;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.View
{
    /// <summary>
    /// Interaction logic for CreatePatientView.xaml
    /// </summary>
    public partial class CreatePatientView : UserControl
    {
        public CreatePatientView()
        {
            this.InitializeComponent();
        }
    }


}
