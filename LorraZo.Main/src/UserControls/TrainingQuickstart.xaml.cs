/*
 * Code-behind for the quick-start training control; its constructor only loads the XAML layout.
 */
namespace LorraZo.Main.UserControls
{
    using System.Windows.Controls;
    using System.Windows;
    using LorraZo.Controller;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for TrainingQuickstart.xaml
    /// </summary>
    public partial class TrainingQuickstart : UserControl
    {
        public TrainingQuickstart()
        {
            this.InitializeComponent();
        }
    }
}
