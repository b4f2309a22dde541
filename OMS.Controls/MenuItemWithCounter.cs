/*
 * Extends SafeClickMenuItem with two bindable values, a counter text and an alert flag. It points
 * the default style key at this type, so a theme style for MenuItemWithCounter is used instead of
 * the base menu item style.
 */
using System.Windows;

namespace OMS.Controls
{
  /// <summary>
  /// Provides a <see cref="SafeClickMenuItem"/> with overlay counter
  /// </summary>
  public class MenuItemWithCounter : SafeClickMenuItem
  {
    /// <summary>
    /// The counter is held as text rather than a number, so any string can be shown. It is null by
    /// default.
    /// </summary>
    public static readonly DependencyProperty CounterProperty =
      DependencyProperty.Register(nameof(Counter), typeof(string), typeof(MenuItemWithCounter), new PropertyMetadata(null));

    /// <summary>
    /// A plain flag, false by default, for the style to read.
    /// </summary>
    public static readonly DependencyProperty CounterAlertProperty =
      DependencyProperty.Register(nameof(CounterAlert), typeof(bool), typeof(MenuItemWithCounter), new PropertyMetadata(false));

    static MenuItemWithCounter()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MenuItemWithCounter), new FrameworkPropertyMetadata(typeof(MenuItemWithCounter)));
    }

    /// <summary>
    /// Provides a counter value as string
    /// </summary>
    public string Counter
    {
      get => (string)GetValue(CounterProperty);
      set => SetValue(CounterProperty, value);
    }

    public bool CounterAlert
    {
      get => (bool)GetValue(CounterAlertProperty);
      set => SetValue(CounterAlertProperty, value);
    }
  }
}
