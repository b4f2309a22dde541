/*
 * Wraps sale order item info with a flag asking that child item info be loaded too.
 */
using OMS.Models.Shared.Item.Item.SaleOrder;

namespace OMS.Models.Shared.Item.Item.Params;

public class GetSaleOrderItemDetailsParam
{
    public SaleOrderItemInfoDto Dto { get; set; }
    public bool LoadChildInfo { get; set; }
}
