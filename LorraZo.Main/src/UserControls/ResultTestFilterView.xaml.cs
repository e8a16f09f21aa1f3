/*
 * Code-behind for the ResultTestFilterView user control; the constructor only loads its XAML
 * content and adds no further logic.
 */
using LorraZo.Controller;
using LorraZo.Model;
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ResultTestFilterView.xaml
    /// </summary>
    public partial class ResultTestFilterView : UserControl
    {
        public ResultTestFilterView()
        {
            InitializeComponent();
        }

    }
}
