/*
 * Code-behind for the disabled session edit user control; its constructor only loads the layout
 * from the matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for DisabledSessionEdit.xaml
    /// </summary>
    public partial class DisabledSessionEdit : UserControl
    {
        #region constructors

        public DisabledSessionEdit()
        {
            InitializeComponent();
        }

        #endregion //constructors
    }
}
