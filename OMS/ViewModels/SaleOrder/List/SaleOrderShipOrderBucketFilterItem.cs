/*
 * Represents one ship-order scheduling bucket as a filter option. The bucket and its display name,
 * taken from the enum description, are fixed at construction. Selected and Count can change and
 * raise notifications through SetProperty for bound views.
 */
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.SaleOrder.List;

public class SaleOrderShipOrderBucketFilterItem : NotificationObject
{
    private bool _selected;
    private int _count;

    public SaleOrderShipOrderBucketFilterItem(ShipOrderSchedulingBucket bucket)
    {
        Bucket = bucket;
        Name = bucket.GetEnumDescription();
    }

    public ShipOrderSchedulingBucket Bucket { get; }

    public string Name { get; }

    public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

    public int Count { get => _count; set => SetProperty(() => Count, ref _count, value); }
}
