/*
 * Lays an inventory adjustment list and one row without WPF, puts the row in the list's items,
 * ticks it and checks that the list then reports Select all.
 */
using System.Reflection;
using OMS.Utils;
using OMS.Models.Shared.InventoryAdjustment;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.InventoryAdjustment;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Inventory adjustment screens' paths that run without WPF.
/// </summary>
public class InventoryAdjustmentJobTests
{
    [Fact]
    public void Adjustment_list_ticking_every_found_row_ticks_Select_all()
    {
        var list = LaidViewModels.Lay<InventoryAdjustmentListViewModel>();
        var row = LaidViewModels.Lay<InventoryAdjustmentListItemViewModel>();
        row.Model = new InventoryAdjustmentItemListDto { Id = 1 };
        // The row's parent is the list under test, so the row belongs to the list whose Select all
        // is checked.
        row.ParentViewModel = list;
        // The rows as a search leaves them in the grid's list.
        typeof(ListViewModel<InventoryAdjustmentItemListDto, InventoryAdjustmentListFilter, InventoryAdjustmentListItemViewModel>)
            .GetField("<Items>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(list, new ObservableRangeCollection<InventoryAdjustmentListItemViewModel>(new[] { row }));

        // The row is ticked before SelectionChanged runs, so the list reads a selection that
        // already holds its only row.
        row.SetSelection(true);
        list.SelectionChanged();

        Assert.True(list.SelectAll);
    }
}
