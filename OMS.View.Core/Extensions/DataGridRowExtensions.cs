using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.Extensions;

/// <summary>
/// Provides attached behaviors for Controls (especially the DataGridRow) via WPF DependencyProperties.
/// </summary>
public class DataGridRowExtensions
{
    /// <summary>
    /// This property is meant to assign an individual color to a selected row that is not focused.
    /// </summary>
    public static readonly DependencyProperty IsParentRowSelectedProperty = DependencyProperty.RegisterAttached("IsParentRowSelected", typeof(bool), typeof(DataGridRowExtensions),
        new PropertyMetadata(false));

    /// <summary>
    /// Read by row styles to give a selected row that is not focused its own colour; this class
    /// only stores the flag.
    /// </summary>
    public static bool GetIsParentRowSelected(UIElement element)
    {
        return (bool)element.GetValue(IsParentRowSelectedProperty);
    }

    public static void SetIsParentRowSelected(UIElement element, bool value)
    {
        element.SetValue(IsParentRowSelectedProperty, value);
    }
}
