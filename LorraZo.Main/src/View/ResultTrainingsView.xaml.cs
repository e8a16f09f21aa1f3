using System.Windows.Controls;

namespace LorraZo.Main.View
{
    /// <summary>
    /// View of ResultTrainingsViewModel, the patient's training results sheet.
    /// </summary>
    public partial class ResultTrainingsView : UserControl
    {
        public ResultTrainingsView()
        {
            InitializeComponent();
        }
    }
}
