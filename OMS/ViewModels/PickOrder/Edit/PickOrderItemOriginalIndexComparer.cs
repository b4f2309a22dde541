/*
 * Orders pick order item view models by their model's Index. A null argument, a non-item object or
 * a null model counts as int.MaxValue and sorts after smaller indexes.
 */
using System.Collections;

namespace OMS.ViewModels.PickOrder.Edit;

public class PickOrderItemOriginalIndexComparer : IComparer
{
    public int Compare(object? x, object? y)
    {
        var itemA = x as PickOrderItemViewModel;
        var itemB = y as PickOrderItemViewModel;

        var indexA = itemA?.Model?.Index ?? int.MaxValue;
        var indexB = itemB?.Model?.Index ?? int.MaxValue;

        return indexA.CompareTo(indexB);
    }
}
