/*
 * Code-behind for a user control that only builds its XAML-defined content in the constructor and
 * adds no logic of its own in code.
 */
using System.Windows.Controls;

namespace LorraZo.Main.View
{
    /// <summary>
    /// Interaction logic for ResultTestsView
    /// </summary>
    public partial class ResultTestsView : UserControl
    {
        //####################################################################################################

        #region CONSTRUCTORS, INITIALISATION, DISPOSING

        // ###########################################################################################################
        public ResultTestsView()
        {
            InitializeComponent();
        }

        #endregion


    } // public class ...
}
