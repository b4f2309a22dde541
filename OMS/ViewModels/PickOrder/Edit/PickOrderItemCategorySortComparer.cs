/*
 * Orders pick order item view models by a sort value looked up by model Id in a map passed in at
 * construction. Each item's value is fetched on its own and the two are compared.
 */
using System.Collections;
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.PickOrder.Edit;

public class PickOrderItemCategorySortComparer : IComparer
{
    private readonly Dictionary<long, int> _sortOrderMap;

    public PickOrderItemCategorySortComparer(Dictionary<long, int> sortOrderMap)
    {
        _sortOrderMap = sortOrderMap;
    }

    public int Compare(object? x, object? y)
    {
        var itemA = x as PickOrderItemViewModel;
        var itemB = y as PickOrderItemViewModel;

        var sortA = GetSortOrder(itemA);
        var sortB = GetSortOrder(itemB);

        return sortA.CompareTo(sortB);
    }

    private int GetSortOrder(PickOrderItemViewModel? item)
    {
        if (item is not null && item.Model?.Id.HasValue == true)
        {
            if (_sortOrderMap.TryGetValue(item.Model.Id.Value, out var sort))
            {
                return sort;
            }
        }
        // Null or non-item arguments, a missing model or Id, or an Id not in the map all tie at
        // int.MaxValue. They fall after items with smaller mapped values.
        return int.MaxValue;
    }
}
