/*
 * Makes a button act as a default button for the outermost UserControl above it. While the button
 * is loaded and IsDefault is true, the behavior listens to that control's KeyDown and runs the
 * button's command on Enter. The subscription is renewed on each Loaded and dropped on Unloaded
 * and on detaching, so _panelRoot holds at most one hooked element at a time.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using MireDex.Client.Commands;

using Microsoft.Xaml.Behaviors;

#endregion

namespace OMS.Controls.Behaviors;

public class IsDefaultBehavior : Behavior<ButtonBase>
{
	public static readonly DependencyProperty IsDefaultProperty = DependencyProperty.RegisterAttached(
	"IsDefault", typeof(bool), typeof(IsDefaultBehavior), new PropertyMetadata(false));

	private FrameworkElement? _panelRoot;

	public static bool GetIsDefault(DependencyObject element)
    {
        return (bool)element.GetValue(IsDefaultProperty);
    }

    public static void SetIsDefault(DependencyObject element, bool value)
    {
        element.SetValue(IsDefaultProperty, value);
    }

    protected override void OnAttached()
    {
        base.AssociatedObject.Loaded += OnButtonLoaded;
        base.AssociatedObject.Unloaded += OnButtonUnloaded;
    }

    protected override void OnDetaching()
    {
        base.AssociatedObject.Loaded -= OnButtonLoaded;
        base.AssociatedObject.Unloaded -= OnButtonUnloaded;
        Unsubscribe();
    }

    private void OnButtonLoaded(object sender, RoutedEventArgs e)
    {
        // IsDefault is read from the behavior instance itself, not from the button, so it must be
        // set on the behavior.
        if (!GetIsDefault(this)) return;
        // Unsubscribing first keeps repeated Loaded events from adding a second KeyDown handler.
        Unsubscribe();
        _panelRoot = FindPanelRoot(base.AssociatedObject);
        if (_panelRoot != null) _panelRoot.KeyDown += OnPanelKeyDown;
    }

    private void OnButtonUnloaded(object sender, RoutedEventArgs e)
    {
        Unsubscribe();
    }

    private void Unsubscribe()
    {
        if (_panelRoot != null)
        {
            _panelRoot.KeyDown -= OnPanelKeyDown;
            _panelRoot = null;
        }
    }

    private void OnPanelKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key != Key.Enter || e.Handled) return;
        // Only a DelegateCommand is run; any other command type leaves Enter unhandled.
        var command = base.AssociatedObject?.Command as DelegateCommand;
        if (command == null) return;
        if (!command.CanExecute(null)) return;
        // A TextBox Text binding updates its source on focus loss by default, so the focused box's
        // pending text is pushed to its source before the command runs.
        if (Keyboard.FocusedElement is TextBox tb) tb.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        command.Execute(null);
        e.Handled = true;
    }

    /// <summary>Walks up the whole parent chain and returns the outermost UserControl.</summary>
    private static FrameworkElement? FindPanelRoot(DependencyObject element)
    {
	    FrameworkElement? last = null;
        var current = element;
        while (current != null)
        {
	        if (current is UserControl userControl) last = userControl;
	        current = VisualTreeHelper.GetParent(current) ?? LogicalTreeHelper.GetParent(current);
        }
        return last;
    }
}
