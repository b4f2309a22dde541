/*
 * One line of a landed cost source order, with its amount split into allocated and unallocated
 * parts; ItemId may be null.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LandedCost;

public class LandedCostSourceOrderItemDto : NameDto
{
    public BusinessObjectType ObjectType { get; set; }

    public string GroupName { get; set; }

    public string Description { get; set; }

    public string Memo { get; set; }

    public long? ItemId { get; set; }

    public decimal Amount { get; set; }

    public decimal AllocatedAmount { get; set; }

    public decimal UnallocatedAmount { get; set; }
}
