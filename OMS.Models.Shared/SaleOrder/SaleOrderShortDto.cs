using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder;

/// <summary>
/// Brief sale order header with type, status and dates.
/// </summary>
public class SaleOrderShortDto : NameDto
{
    public SaleOrderType Type { get; set; }
    public SaleOrderStatus Status { get; set; }

    public DateTime? SalesOrderDate { get; set; }
    public DateTime? ShipmentDate { get; set; }
    
    /// <summary>
    /// true if Purchase Orders exist for non dropship items
    /// and
    ///  If all Item lines qty equal but still some qty already shipped - it is in partially in-transit as substituted item qty already is in transit
    ///  or Inventory lines qty < So Item lines qty
    /// </summary>
    public bool IsPartiallyInTransit { get; set; }
}
