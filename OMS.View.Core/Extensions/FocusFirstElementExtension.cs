/*
 * Moves keyboard focus into a container whenever its attached ListenableProperty changes, so
 * binding that property to a changing value re-runs the focus step. After a delay it collects
 * descendants of ElementType, TextBox by default. It then focuses the descendant named by
 * ElementName, or else the first visible one. ResetFocusIfElementNameIsEmpty turns that fallback
 * off. Visibility is checked on each candidate and on its logical parents.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.Extensions;

public class FocusFirstElementExtension
{
    /// <summary>
    /// The value itself is never read; only the change matters, and setting an equal value raises
    /// no callback.
    /// </summary>
    public static readonly DependencyProperty ListenablePropertyProperty = DependencyProperty.RegisterAttached(
        "ListenableProperty", typeof(Object), typeof(FocusFirstElementExtension), new PropertyMetadata(default(Object), OnListenablePropertyChanged));

    public static Object GetListenableProperty(DependencyObject element)
    {
        return element.GetValue(ListenablePropertyProperty);
    }

    public static void SetListenableProperty(DependencyObject element, Object value)
    {
        element.SetValue(ListenablePropertyProperty, value);
    }

    public static readonly DependencyProperty ElementTypeProperty = DependencyProperty.RegisterAttached(
        "ElementType", typeof(Type), typeof(FocusFirstElementExtension), new PropertyMetadata(typeof(TextBox)));

    public static Type GetElementType(DependencyObject element)
    {
        return (Type) element.GetValue(ElementTypeProperty);
    }

    public static void SetElementType(DependencyObject element, Type value)
    {
        element.SetValue(ElementTypeProperty, value);
    }

    public static readonly DependencyProperty ElementNameProperty = DependencyProperty.RegisterAttached(
        "ElementName", typeof(string), typeof(FocusFirstElementExtension), new PropertyMetadata(null));

    public static string GetElementName(DependencyObject element)
    {
        return (string)element.GetValue(ElementNameProperty);
    }

    public static void SetElementName(DependencyObject element, string value)
    {
        element.SetValue(ElementNameProperty, value);
    }

    /// <summary>
    /// When true, no fallback candidate is chosen, so focus stays where it is if no named element
    /// is found.
    /// </summary>
    public static readonly DependencyProperty ResetFocusIfElementNameIsEmptyProperty = DependencyProperty.RegisterAttached(
        "ResetFocusIfElementNameIsEmpty", typeof(bool), typeof(FocusFirstElementExtension), new PropertyMetadata(false));

    public static bool GetResetFocusIfElementNameIsEmpty(DependencyObject element)
    {
        return (bool) element.GetValue(ResetFocusIfElementNameIsEmptyProperty);
    }

    public static void SetResetFocusIfElementNameIsEmpty(DependencyObject element, bool value)
    {
        element.SetValue(ResetFocusIfElementNameIsEmptyProperty, value);
    }

    /// <summary>
    /// Only FrameworkElements are handled, because the search needs their visual children and their
    /// names.
    /// </summary>
    private static async void OnListenablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        // We need to wait until every other events and animations to do what we want. 
        // That's why we wait.
        await Task.Delay(500);

        var childElements = element.FindVisualChildren(GetElementType(d))
                                   .OfType<FrameworkElement>()
                                   .ToList();

        FrameworkElement toFocus = null;
        if (!string.IsNullOrEmpty(GetElementName(d)))
        {
            // Name matching is case-sensitive. The first match that is visible and has all parents
            // visible wins, in the order FindVisualChildren returns.
            toFocus = childElements.FirstOrDefault(x => x.Name.Equals(GetElementName(d)) && 
                                                        x.Visibility == Visibility.Visible && 
                                                        IsAllParentVisible(x));
        }

        // Example: with ElementName naming a collapsed element and the reset flag false, the first
        // visible element of ElementType is focused instead.
        if (!GetResetFocusIfElementNameIsEmpty(d) && toFocus == null)
        {
            toFocus = childElements.FirstOrDefault(x => x.Visibility == Visibility.Visible && 
                                                        IsAllParentVisible(x));
        }

        // Nothing is focused when no candidate qualifies.
        toFocus?.Focus();
    }

    /// <summary>
    /// Walks the logical Parent chain, starting at the element itself. The walk ends at the first
    /// parent that is not a FrameworkElement, so visibility above that point is not checked.
    /// </summary>
    private static bool IsAllParentVisible(FrameworkElement d)
    {
        for (var element = d; element != null; element = element.Parent as FrameworkElement)
        {
            if (element.Visibility != Visibility.Visible)
            {
                return false;
            }
        }

        return true;
    }
}
