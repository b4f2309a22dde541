/*
 * Declares an attached bool flag, false by default and with no change callback. Its effect comes
 * from whatever code reads it through GetPreventDataGridSelectionOnClick.
 */
using System.Windows;

namespace OMS.View.Core.Extensions;

public static class PreventDataGridSelectionExtension
{
    public static readonly DependencyProperty PreventDataGridSelectionOnClickProperty = DependencyProperty.RegisterAttached(
        "PreventDataGridSelectionOnClick", typeof(bool), typeof(PreventDataGridSelectionExtension), new PropertyMetadata(default(bool)));

    public static bool GetPreventDataGridSelectionOnClick(DependencyObject element)
    {
        return (bool)element.GetValue(PreventDataGridSelectionOnClickProperty);
    }

    public static void SetPreventDataGridSelectionOnClick(DependencyObject element, bool value)
    {
        element.SetValue(PreventDataGridSelectionOnClickProperty, value);
    }
}
