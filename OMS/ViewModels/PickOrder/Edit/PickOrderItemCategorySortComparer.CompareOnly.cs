/*
 * Orders pick order item rows by comparing the sort order that GetSortOrder gives each of them. It
 * uses the map passed in at construction.
 */
using System.Collections;
using System.Collections.Generic;

namespace OMS.ViewModels.PickOrder.Edit;

public partial class PickOrderItemCategorySortComparer : IComparer
{
    private readonly Dictionary<long, int> _sortOrderMap;

    public PickOrderItemCategorySortComparer(Dictionary<long, int> sortOrderMap)
    {
        _sortOrderMap = sortOrderMap;
    }

    public int Compare(object? x, object? y)
    {
        // An argument that is not a PickOrderItemViewModel becomes null here and is passed to
        // GetSortOrder as null.
        var xItem = x as PickOrderItemViewModel;
        var yItem = y as PickOrderItemViewModel;
        
        var xSortOrder = GetSortOrder(xItem);
        var ySortOrder = GetSortOrder(yItem);
        
        return xSortOrder.CompareTo(ySortOrder);
    }
}
