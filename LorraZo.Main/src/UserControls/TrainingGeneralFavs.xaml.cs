/*
 * Code-behind for the training favourites control; it only loads the XAML.
 */
namespace LorraZo.Main.UserControls
{
    using System.Windows.Controls;
    using static LorraZo.Controller.Logger;
    using LorraZo.Main.Extensions;

    public partial class TrainingGeneralFavs : UserControl
    {
        public TrainingGeneralFavs()
        {
            this.InitializeComponent();
        }
    }
}
