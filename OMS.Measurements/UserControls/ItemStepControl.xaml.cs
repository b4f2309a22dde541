/*
 * Code-behind for a user control that exposes a step name, an item source, a selected item list
 * and a selection mode as dependency properties a parent can bind. It adds no logic beyond loading
 * its XAML. Each CLR property reads and writes through GetValue and SetValue, so bindings, styles
 * and code all set the same stored value.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Measurements.UserControls;

public partial class ItemStepControl : UserControl
{
    public static readonly DependencyProperty StepNameProperty =
        DependencyProperty.Register("StepName", typeof(string), typeof(ItemStepControl));

    public static readonly DependencyProperty ItemSourceProperty =
        DependencyProperty.Register("ItemSource", typeof(IEnumerable), typeof(ItemStepControl));

    /// <summary>
    /// Registered without metadata, so it defaults to null, changes raise no callback, and the list
    /// instance is whatever the binding supplies.
    /// </summary>
    public static readonly DependencyProperty SelectedItemsProperty =
        DependencyProperty.Register("SelectedItems", typeof(IList), typeof(ItemStepControl));

    /// <summary>
    /// No default is given, so the value starts at default(SelectionMode), which is Single.
    /// </summary>
    public static readonly DependencyProperty SelectionModeProperty =
        DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(ItemStepControl));

    public ItemStepControl()
    {
        InitializeComponent();
    }

    public SelectionMode SelectionMode
    {
        get => (SelectionMode)GetValue(SelectionModeProperty);
        set => SetValue(SelectionModeProperty, value);
    }

    public IEnumerable ItemSource
    {
        get => (IEnumerable)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public IList SelectedItems
    {
        get => (IList)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    public string StepName
    {
        get => (string)GetValue(StepNameProperty);
        set => SetValue(StepNameProperty, value);
    }
}
