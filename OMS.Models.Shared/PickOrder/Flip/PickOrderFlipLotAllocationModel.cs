/*
 * One lot change: a source lot, a target lot, and the order line that change applies to.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.PickOrder.Flip;

public class PickOrderFlipLotAllocationModel
{
    public long? SourceLotId { get; set; }

    public long? TargetLotId { get; set; }

    public long? OrderId { get; set; }

    public BusinessObjectType OrderType { get; set; }

    public long? OrderItemId { get; set; }
}
