/*
 * Code-behind for a user control that exposes its settings as WPF dependency properties, so XAML
 * can bind a text, a font size, and an integer value with a minimum, maximum and step. The class
 * itself only registers and stores these values.
 */
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;



namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ScrollBarUpDown.xaml
    /// </summary>
    public partial class ScrollBarUpDown : UserControl
    {
        public ScrollBarUpDown()
        {
            InitializeComponent();
        }

        #region Public Dependency Properties

        /// <summary>
        /// The registered name must match the wrapper property name. The wrapper must do nothing
        /// beyond GetValue and SetValue, because bindings and XAML set the value through the
        /// property system without running the wrapper.
        /// </summary>
        public static readonly DependencyProperty ScrollBarTextProperty =
                    DependencyProperty.Register("ScrollBarText", typeof(string),
                    typeof(ScrollBarUpDown), new UIPropertyMetadata(""));

        public string ScrollBarText
        {
            get { return (string)GetValue(ScrollBarTextProperty); }
            set { SetValue(ScrollBarTextProperty, value); }
        }

        /// <summary>
        /// The default must be a double literal; an int 16 would fail registration because it does
        /// not match the double property type.
        /// </summary>
        public static readonly DependencyProperty ScrollBarFontSizeProperty =
                    DependencyProperty.Register("ScrollBarFontSize", typeof(double),
                    typeof(ScrollBarUpDown), new UIPropertyMetadata(16.0));

        public double ScrollBarFontSize
        {
            get { return (double)GetValue(ScrollBarFontSizeProperty); }
            set { SetValue(ScrollBarFontSizeProperty, value); }
        }

        /// <summary>
        /// No coercion or validation callback is registered, so SBValue is not clamped between
        /// SBMin and SBMax. All four integer properties start at 0.
        /// </summary>
        public static readonly DependencyProperty SBValueProperty =
                    DependencyProperty.Register("SBValue", typeof(int),
                    typeof(ScrollBarUpDown), new UIPropertyMetadata(0));

        public int SBValue
        {
            get { return (int)GetValue(SBValueProperty); }
            set { SetValue(SBValueProperty, value); }
        }

        public static readonly DependencyProperty SBMinProperty =
                    DependencyProperty.Register("SBMin", typeof(int),
                    typeof(ScrollBarUpDown), new UIPropertyMetadata(0));

        public int SBMin
        {
            get { return (int)GetValue(SBMinProperty); }
            set { SetValue(SBMinProperty, value); }
        }

        public static readonly DependencyProperty SBMaxProperty =
                    DependencyProperty.Register("SBMax", typeof(int),
                    typeof(ScrollBarUpDown), new UIPropertyMetadata(0));

        public int SBMax
        {
            get { return (int)GetValue(SBMaxProperty); }
            set { SetValue(SBMaxProperty, value); }
        }

        public static readonly DependencyProperty SBStepProperty =
                    DependencyProperty.Register("SBStep", typeof(int),
                    typeof(ScrollBarUpDown), new UIPropertyMetadata(0));

        public int SBStep
        {
            get { return (int)GetValue(SBStepProperty); }
            set { SetValue(SBStepProperty, value); }
        }

        #endregion
    }
}
