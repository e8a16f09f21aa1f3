/*
 * Code-behind that only loads its markup, which stacks three list boxes for warmup, training and
 * cooldown.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TrainingConcept.xaml
    /// </summary>
    public partial class TrainingConcept : UserControl
    {
        public TrainingConcept()
        {
            this.InitializeComponent();
        }
    }
}
