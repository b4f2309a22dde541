/*
 * Gathers a sale order's number, warehouse, dates, customer name, and the creating and updating
 * users' ids, names and emails in one flat object; ToString returns Number alone.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderNotificationInfo : IdModel
{
    public string Number { get; set; }
    public long? WarehouseId { get; set; }
    public DateTime? SalesOrderDate { get; set; }
    public DateTime? ShipmentDate { get; set; }
    public DateTime? ShipmentDateFrom { get; set; }
    public DateTime? ShipmentDateTo { get; set; }
    public string ShipmentDateMessage { get; set; }
    public TimeFrameType ShipmentDateTimeFrameType { get; set; }

    public string CustomerName { get; set; }

    /// <summary>
    /// CreatedBy is a required long while UpdatedByUser is nullable, so only the updater can be
    /// absent.
    /// </summary>
    public long CreatedBy { get; set; }
    public string CreatedByUserName { get; set; }
    public string CreatedByUserEmail { get; set; }

    public long? UpdatedByUser { get; set; }
    public string UpdatedByUserName { get; set; }
    public string UpdatedByUserEmail { get; set; }

    public override string ToString()
        => Number;
}
