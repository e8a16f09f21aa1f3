using System.Windows;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ProtocolStrengthEquipDialog
    /// </summary>
    public partial class ProtocolStrengthEquipDialog : Window
    {

        //####################################################################################################

        #region CONSTRUCTORS, INITIALISATION, DISPOSING

        /// <summary>
        /// Constructor containing initialize component call.
        /// </summary>
        public ProtocolStrengthEquipDialog() { InitializeComponent();  }

        #endregion


    } // public partial class ...
}
