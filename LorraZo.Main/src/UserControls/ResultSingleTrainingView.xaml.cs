/*
 * Code-behind for the single training result view; construction only loads its XAML layout, and no
 * other logic lives here.
 */
using System.Windows.Controls;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ResultSingleTrainingView.xaml
    /// </summary>
    public partial class ResultSingleTrainingView : UserControl
    {
        #region constructors

        public ResultSingleTrainingView()
        {
            InitializeComponent();
        }

        #endregion //constructors
    }
}
