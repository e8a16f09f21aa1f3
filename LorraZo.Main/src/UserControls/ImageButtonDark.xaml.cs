/*
 * A user control that exposes Text, Image, LineColor and Command as dependency properties, so its
 * markup and the markup that hosts it can bind to and style these values. The constructor only
 * loads the markup. Each CLR wrapper just calls GetValue or SetValue, and WPF bindings and styles
 * set the registered property directly without going through the wrapper, so logic added to a
 * wrapper would be skipped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ImageButtonDark.xaml
    /// </summary>
    public partial class ImageButtonDark : UserControl
    {
        #region public properties

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// Defaults to an empty string, so bound text shows nothing rather than null until a value
        /// is set.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(ImageButtonDark), new UIPropertyMetadata(""));
        public UserControl Image
        {
            get { return (UserControl)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        /// <summary>
        /// Typed as UserControl, so any icon control such as ico_Settings or ico_Select_patient can
        /// be assigned as the image.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            "Image", typeof(UserControl), typeof(ImageButtonDark), new UIPropertyMetadata(null));
        public SolidColorBrush LineColor
        {
            get { return (SolidColorBrush)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }
        public static readonly DependencyProperty LineColorProperty = DependencyProperty.Register(
            "LineColor", typeof(SolidColorBrush), typeof(ImageButtonDark), new UIPropertyMetadata(null));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        /// <summary>
        /// Nothing in this class runs the command; it only stores it for the markup to bind to.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(ImageButtonDark), new UIPropertyMetadata(null));

        #endregion public properties

        #region constructor

        public ImageButtonDark()
        {
            InitializeComponent();
        }

        #endregion constructor
    }
}
