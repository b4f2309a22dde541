/*
 * Code-behind for a step control that exposes bindable step name, items, selected items, selection
 * mode, a has-selected flag and a clear-selection command. It also works out a width from its
 * items. Whenever ItemSource is set to a non-null value, the change callback scans the items. It
 * takes the longest Name among value view models that have an Id and whose parent step is not
 * FilteredByItemSetsDefaulted. It stores that length times a fixed per-character width in Size.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Measurements.ViewModels;
using OMS.Shared.Common.Enums.Measurements;

namespace OMS.Measurements.UserControls;

public partial class ItemStepPrimaryControl : UserControl
{
    /// <summary>
    /// Fixed width per character used to turn the longest name length into Size; for example, a
    /// 12-character name gives 120.
    /// </summary>
    private const int CharWidth = 10;

    public ItemStepPrimaryControl()
    {
        InitializeComponent();
    }

    public static readonly DependencyProperty StepNameProperty =
        DependencyProperty.Register("StepName", typeof(string), typeof(ItemStepPrimaryControl));

    /// <summary>
    /// Only this property has a change callback. Size is recalculated when a new collection is
    /// assigned, not when items are added to or removed from the same collection.
    /// </summary>
    public static readonly DependencyProperty ItemSourceProperty =
        DependencyProperty.Register("ItemSource", typeof(IEnumerable), typeof(ItemStepPrimaryControl),
            new PropertyMetadata(null, PropertyChangedCallback));

    public static readonly DependencyProperty SelectedItemsProperty =
        DependencyProperty.Register("SelectedItems", typeof(IList), typeof(ItemStepPrimaryControl));

    public static readonly DependencyProperty SelectionModeProperty =
        DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(ItemStepPrimaryControl));

    /// <summary>
    /// Starts at 0 and changes only through the ItemSource callback or a direct set.
    /// </summary>
    public static readonly DependencyProperty SizeProperty =
        DependencyProperty.Register("Size", typeof(int), typeof(ItemStepPrimaryControl), new PropertyMetadata(0));

    /// <summary>
    /// Plain bindable flag; nothing in this code-behind sets it.
    /// </summary>
    public static readonly DependencyProperty HasSelectedProperty =
        DependencyProperty.Register("HasSelected", typeof(bool), typeof(ItemStepPrimaryControl),
            new PropertyMetadata(false));

    /// <summary>
    /// Defaults to null; the control exposes the command for binding and does not invoke it here.
    /// </summary>
    public static readonly DependencyProperty ClearSelectionCommandProperty =
        DependencyProperty.Register("ClearSelectionCommand", typeof(ICommand), typeof(ItemStepPrimaryControl),
            new UIPropertyMetadata(null));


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

    public int Size
    {
        get => (int)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    public bool HasSelected
    {
        get => (bool)GetValue(HasSelectedProperty);
        set => SetValue(HasSelectedProperty, value);
    }

    public ICommand ClearSelectionCommand
    {
        get => (ICommand)GetValue(ClearSelectionCommandProperty);
        set => SetValue(ClearSelectionCommandProperty, value);
    }

    private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Setting ItemSource to null returns early, so Size keeps the value computed from the
        // previous collection.
        if (e.NewValue == null)
            return;

        var userControl = (ItemStepPrimaryControl)d;
        var length = 0;

        // ItemSource already holds the new non-null value when the callback runs.
        foreach (var item in userControl.ItemSource!)
        {
            // Items that are not IItemStepValueViewModel become null and are skipped by the next
            // check.
            var valueViewModel = item as IItemStepValueViewModel;

            // Skips items with a null Id and items whose parent step is
            // FilteredByItemSetsDefaulted. An item with no parent view model is still counted,
            // because the null-conditional comparison yields false.
            if (valueViewModel?.Id is null || valueViewModel.ParentViewModel?.StepType ==
                ConfigurationMasterStepType.FilteredByItemSetsDefaulted)
                continue;

            // Keeps the maximum name length; for names of 5, 12 and 8 characters, length ends at
            // 12.
            if (length < valueViewModel.Name.Length)
            {
                length = valueViewModel.Name.Length;
            }
        }

        // With no counted items, length stays 0 and Size becomes 0.
        userControl.Size = length * CharWidth;
    }
}
