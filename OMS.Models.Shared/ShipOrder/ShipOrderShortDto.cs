/*
 * Adds sale order, type, status and shipping dates to a NameDto. FitShipmentDate checks these
 * dates against a requested date.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderShortDto : NameDto
{
    public long? SaleOrderId { get; set; }

    public ShipOrderType Type { get; set; }

    public ShipOrderStatus Status { get; set; }

    public DateTime? SplitShipmentDate { get; set; }

    public DateTime? ActualShipDate { get; set; }
    /// <summary>
    /// Prefers the actual date, and the split date counts only while no actual date exists. For a
    /// requested date of the 10th: an actual date of the 8th gives true, and an actual date of the
    /// 12th gives false even with a split date of the 5th. With no actual date, a split date of the
    /// 9th gives true, and no dates at all give false.
    /// </summary>
    public bool FitShipmentDate(DateTime? requestedShipDate)
    {
        if (!requestedShipDate.HasValue)
        {
            return true;
        }

        if (this.ActualShipDate is not null && this.ActualShipDate <= requestedShipDate)
        {
            return true;
        }
            
        return this.ActualShipDate is null && this.SplitShipmentDate.HasValue &&
               this.SplitShipmentDate <= requestedShipDate;
    }
}
