/*
 * A user control that wraps one Button. The button's content, command, padding, font size and
 * minimum sizes come from dependency properties on this control. The XAML binds each of them with
 * ElementName to the control itself, so setting or binding a property here updates the inner
 * button. Defaults are empty text, no command, zero padding, font size 16, minimum width 50 and no
 * minimum height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorraZo.Main.UserControls
{
  public partial class PanelButton : UserControl
  {
    public PanelButton()
    {
      InitializeComponent();
    }

    #region Presentation properties

    /// <summary>
    /// The Text displayed in the PanelButton.
    /// </summary>
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register
    (
      "Text",
      typeof(String),
      typeof(PanelButton),
      new UIPropertyMetadata("")
    );

    /// <summary>
    /// Gets or sets the text displayed in the PanelButton.
    /// When changes are made to the text, the change notification
    /// is sent, so the view will update automatically.
    /// </summary>
    public String Text
    {
      // Bindings and XAML set the value through the dependency property system without calling
      // this wrapper, so extra logic placed here would be skipped.
      get { return (String)GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }

    #endregion // Presentation Properties

    #region Command Property

    /// <summary>
    /// The default is null, which leaves the inner button without a command.
    /// </summary>
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register
    (
      "Command",
      typeof(ICommand),
      typeof(PanelButton),
      new UIPropertyMetadata(null)
    );

    public ICommand Command
    {
      get { return (ICommand)GetValue(CommandProperty); }
      // Like Text, this wrapper must only forward to SetValue for bindings to behave the same way.
      set { SetValue(CommandProperty, value); }
    }
    #endregion

    #region Layout properties

    // Button Padding
    public static readonly DependencyProperty ButtonPaddingProperty = DependencyProperty.Register
    (
      "ButtonPadding",
      typeof(Thickness),
      typeof(PanelButton),
      new UIPropertyMetadata(new Thickness())
    );
    public Thickness ButtonPadding
    {
      get { return (Thickness)GetValue(ButtonPaddingProperty); }
      set { SetValue(ButtonPaddingProperty, value); }
    }

    // Button FontSize
    public static readonly DependencyProperty ButtonFontSizeProperty = DependencyProperty.Register
    (
      "ButtonFontSize",
      typeof(double),
      typeof(PanelButton),
      new UIPropertyMetadata(16.0)
    );
    public double ButtonFontSize
    {
      get { return (double)GetValue(ButtonFontSizeProperty); }
      set { SetValue(ButtonFontSizeProperty, value); }
    }

    // Button MinWidth
    public static readonly DependencyProperty ButtonMinWidthProperty = DependencyProperty.Register
    (
      "ButtonMinWidth",
      typeof(double),
      typeof(PanelButton),
      new UIPropertyMetadata(50.0)
    );
    /// <summary>
    /// Defaults to 50, so the button keeps a minimum width even without a setting.
    /// </summary>
    public double ButtonMinWidth
    {
      get { return (double)GetValue(ButtonMinWidthProperty); }
      set { SetValue(ButtonMinWidthProperty, value); }
    }

    // Button MinHeight
    public static readonly DependencyProperty ButtonMinHeightProperty = DependencyProperty.Register
    (
      "ButtonMinHeight",
      typeof(double),
      typeof(PanelButton),
      new UIPropertyMetadata(0.0)
    );
    /// <summary>
    /// Defaults to 0, which means no minimum height.
    /// </summary>
    public double ButtonMinHeight
    {
      get { return (double)GetValue(ButtonMinHeightProperty); }
      set { SetValue(ButtonMinHeightProperty, value); }
    }
    #endregion
  }
}
