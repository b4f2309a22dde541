/*
 * Provides a content control with a drop-down area whose open state is held in IsOpen, together
 * with a main command and its parameter. The static constructor points the default style key at
 * this type, so the theme style for DropDownButton supplies the template. OnApplyTemplate looks up
 * the PART_Popup popup and hooks its left-button release. That release, and any mouse press
 * outside the element while it holds mouse capture, both go through CloseDropDown. CloseDropDown
 * clears IsOpen and releases capture. This class only ever sets IsOpen to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace OMS.Controls
{
  /// <summary>
  /// Control for a button that drops down (or up) content, such as a context menu.
  /// </summary>
  [TemplatePart(Name = PART_Popup, Type = typeof(Popup))]
  public class DropDownButton : ContentControl
  {
    /// <summary>
    /// Template part name; the control template must name its Popup with exactly this string for
    /// OnApplyTemplate to find it.
    /// </summary>
    private const string PART_Popup = "PART_Popup";

    /// <summary>
    /// Popup taken from the applied template; it is used only to attach the release handler that
    /// closes the drop-down.
    /// </summary>
    private Popup _popup;

    static DropDownButton()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownButton), new FrameworkPropertyMetadata(typeof(DropDownButton)));
    }

    /// <summary>
    /// Constructs a default button control.
    /// </summary>
    public DropDownButton()
    {
      // This handler fires only while this element holds mouse capture and a button is pressed
      // outside it. A click elsewhere in the window then closes the drop-down.
      Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this, OnMouseDownOutsideCapturedElement);
    }

    public Visibility ToggleButtonVisibility
    {
      get { return (Visibility)GetValue(ToggleButtonVisibilityProperty); }
      set { SetValue(ToggleButtonVisibilityProperty, value); }
    }

    public Style MainButtonStyle
    {
      get { return (Style)GetValue(MainButtonStyleProperty); }
      set { SetValue(MainButtonStyleProperty, value); }
    }

    /// <summary>
    /// The drop down content.
    /// </summary>
    public object DropDownContent
    {
      get { return GetValue(DropDownContentProperty); }
      set { SetValue(DropDownContentProperty, value); }
    }

    public static readonly DependencyProperty DropDownContentProperty =
     DependencyProperty.Register("DropDownContent", typeof(object), typeof(DropDownButton), new UIPropertyMetadata(null));

    /// <summary>
    /// The button main command.
    /// </summary>
    public ICommand Command
    {
      get { return (ICommand)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }

    public static readonly DependencyProperty CommandProperty =
     DependencyProperty.Register("Command", typeof(ICommand), typeof(DropDownButton), new PropertyMetadata(null));

    /// <summary>
    /// The button main command parameter.
    /// </summary>
    public object CommandParameter
    {
      get { return GetValue(CommandParameterProperty); }
      set { SetValue(CommandParameterProperty, value); }
    }

    public static readonly DependencyProperty CommandParameterProperty =
     DependencyProperty.Register("CommandParameter", typeof(object), typeof(DropDownButton), new PropertyMetadata(null));

    /// <summary>
    /// True if the drop down content is open (visible).
    /// </summary>
    public bool IsOpen
    {
      get { return (bool)GetValue(IsOpenProperty); }
      set { SetValue(IsOpenProperty, value); }
    }

    public static readonly DependencyProperty IsOpenProperty =
     DependencyProperty.Register("IsOpen", typeof(bool), typeof(DropDownButton), new UIPropertyMetadata(false));

    /// <summary>
    /// Max height of the drop down content. Default is half of screen.
    /// </summary>
    public double MaxDropDownHeight
    {
      get { return (double)GetValue(MaxDropDownHeightProperty); }
      set { SetValue(MaxDropDownHeightProperty, value); }
    }

    /// <summary>
    /// The default is computed once, when the type registers its properties, from the primary
    /// screen's height at that moment. For example, a 1080-unit-high screen gives 540.
    /// </summary>
    public static readonly DependencyProperty MaxDropDownHeightProperty =
             DependencyProperty.Register("MaxDropDownHeight", typeof(double), typeof(DropDownButton), new UIPropertyMetadata(SystemParameters.PrimaryScreenHeight / 2));

    public static readonly DependencyProperty ToggleButtonVisibilityProperty = DependencyProperty.Register(nameof(ToggleButtonVisibility), typeof(Visibility), typeof(DropDownButton), new UIPropertyMetadata(Visibility.Visible));

    /// <summary>
    /// No default value is given, so the style stays null until one is set.
    /// </summary>
    public static readonly DependencyProperty MainButtonStyleProperty = DependencyProperty.Register(nameof(MainButtonStyle), typeof(Style), typeof(DropDownButton), new UIPropertyMetadata());

    /// <summary>
    /// When the template is applied, remember the popup part.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      _popup = GetTemplateChild(PART_Popup) as Popup;
      _popup.PreviewMouseLeftButtonUp += OnPopupPreviewMouseLeftButtonUp;
    }

    /// <summary>
    /// Any left-button release inside the popup closes it, for example after choosing an entry in a
    /// menu shown as drop-down content.
    /// </summary>
    private void OnPopupPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      CloseDropDown();
    }

    private void OnMouseDownOutsideCapturedElement(object sender, MouseButtonEventArgs e)
    {
      CloseDropDown();
    }

    private void CloseDropDown()
    {
      // Only writes IsOpen when it is true, so a control that is already closed keeps its current
      // value.
      if (IsOpen)
      {
        IsOpen = false;
      }
      // Capture is released even when the drop-down was already closed, so the control never keeps
      // holding the mouse after this call.
      ReleaseMouseCapture();
    }
  }
}
