/*
 * Adds status, bucket and type enums to the inherited number fields, giving a compact order
 * classification.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderTypeDto : NumberDto
{
    public SaleOrderStatus Status { get; set; }
    public SaleOrderBucket Bucket { get; set; }
    public SaleOrderType Type { get; set; }
}
