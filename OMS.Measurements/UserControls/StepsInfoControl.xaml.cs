/*
 * Code-behind for a user control that exposes a click command and an item source as bindable
 * dependency properties; it loads its XAML and holds no other logic.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.Measurements.UserControls;

public partial class StepsInfoControl : UserControl
{
    /// <summary>
    /// No default is registered, so ClickCommand is null until a parent binds or sets one; nothing
    /// in this code-behind invokes it.
    /// </summary>
    public static readonly DependencyProperty ClickCommandProperty =
        DependencyProperty.Register("ClickCommand", typeof(ICommand), typeof(StepsInfoControl));

    public static readonly DependencyProperty ItemSourceProperty =
        DependencyProperty.Register("ItemSource", typeof(IEnumerable), typeof(StepsInfoControl));

    public StepsInfoControl()
    {
        InitializeComponent();
    }

    public ICommand ClickCommand
    {
        get => (ICommand)GetValue(ClickCommandProperty);
        set => SetValue(ClickCommandProperty, value);
    }

    public IEnumerable ItemSource
    {
        get => (IEnumerable)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }
}
