/*
 * Query criteria for container load order items, added to BaseFilter. It holds optional vendor and
 * item ids, status and item type lists, bill, reference and container number text, an id list and
 * a landed-cost flag.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Filter.ContainerLoadOrder;

public class ContainerLoadOrderItemFilter : BaseFilter
{
    public long? VendorId { get; set; }

    public long? ItemId { get; set; }

    public IList<ContainerLoadOrderStatus> Statuses { get; set; }

    public string BillNumber { get; set; }

    public string ReferenceNumber { get; set; }
    
    public IList<ItemType> ItemTypes { get; set; }

    public IList<long> Ids { get; set; }

    public bool ExcludeNotLandedCostItems { get; set; }
    
    public string ContainerNumber { get; set; }
}
