/*
 * Pairs the inherited id with a non-nullable warehouse id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderWarehouseNotificationInfo : IdModel
{
    public long WarehouseId { get; set; }
}
