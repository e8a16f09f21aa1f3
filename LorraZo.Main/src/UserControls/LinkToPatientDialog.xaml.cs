/*
 * Code-behind for the link-to-patient dialog window: the constructor only loads the XAML-defined
 * layout through InitializeComponent, and no other behaviour is defined here.
 */
using System.Windows;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.UserControls
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Interaction logic for LinkToPatientDialog.xaml
    /// </summary>
    public partial class LinkToPatientDialog : Window
    {
        #region constructor

        public LinkToPatientDialog()
        {
            InitializeComponent();
        }

        #endregion //constructor
    }
}
