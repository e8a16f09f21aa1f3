/*
 * Code-behind for the cardio series detail view; its constructor only builds the control laid out
 * in its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for CardioSeriesListDetailView.xaml
    /// </summary>
    public partial class CardioSeriesListDetailView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CardioSeriesListDetailView()
        {
            InitializeComponent(); 
        }
    }
}
