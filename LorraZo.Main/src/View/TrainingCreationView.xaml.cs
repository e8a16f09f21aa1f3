/*
 * Code-behind for the training creation view; the constructor only loads the layout from XAML, and
 * the class adds no behaviour of its own.
 */
using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.View
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Interaction logic for TrainingCreationView.xaml
    /// </summary>
    public partial class TrainingCreationView : UserControl
    {
        public TrainingCreationView()
        {
            InitializeComponent();
        }
    }
}
