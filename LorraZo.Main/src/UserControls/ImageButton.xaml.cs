/*
 * An image button with a caption and an underline, configured through four dependency properties:
 * Text, Image, LineColor and Command. XAML can set, bind or style these properties. Text defaults
 * to an empty string and the other three to null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Provides an underlined image button with a text message.
    /// </summary>
    public partial class ImageButton : UserControl
    {
        public ImageButton()
        {
            this.InitializeComponent();
        }

        #region dependency properties

        /// <summary>
        /// The default is an empty string, so an unset caption is never null.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ImageButton), new UIPropertyMetadata(""));

        /// <summary>
        /// The CLR wrappers must only call GetValue and SetValue, because WPF bindings and XAML set
        /// the value through the property system and skip the wrappers.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// Typed as UserControl, so any user control can serve as the picture.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(UserControl), typeof(ImageButton), new UIPropertyMetadata(null));

        public UserControl Image
        {
            get { return (UserControl)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        /// <summary>
        /// A SolidColorBrush rather than a plain Color, so a brush resource can be assigned
        /// directly.
        /// </summary>
        public static readonly DependencyProperty LineColorProperty =
            DependencyProperty.Register("LineColor", typeof(SolidColorBrush), typeof(ImageButton), new UIPropertyMetadata(null));

        public SolidColorBrush LineColor
        {
            get { return (SolidColorBrush)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ImageButton), new UIPropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        #endregion
    }
}
