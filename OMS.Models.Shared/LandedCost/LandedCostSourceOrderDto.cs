/*
 * Order usable as a landed cost source, with its total, the part already allocated and the part
 * left, plus its item lines.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LandedCost;

public class LandedCostSourceOrderDto : NumberDto
{
    public string VendorName { get; set; }

    public string CustomerName { get; set; }

    public BusinessObjectType OrderType { get; set; }

    public decimal Total { get; set; }

    public string Memo { get; set; }

    public decimal AllocatedAmount { get; set; }

    public decimal UnallocatedAmount { get; set; }

    public IList<LandedCostSourceOrderItemDto> OrderItems { get; set; }
}
