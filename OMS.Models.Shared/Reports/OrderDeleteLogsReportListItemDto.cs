/*
 * One row of the order delete logs report, extending NumberDto with who deleted which order and
 * when, the reason and notes, the order's date and amount, its warehouse, customer or vendor, and
 * a JSON snapshot of the order.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports;

public class OrderDeleteLogsReportListItemDto : NumberDto
{
    public long? OmsId { get; set; }
    public BusinessObjectType OmsType { get; set; }
    public DateTime DeletedDate { get; set; }
    public long? DeletedByUserId { get; set; }
    public string DeletedByUserName { get; set; }
    public DateTime OrderDate { get; set; }
    public decimal? Amount { get; set; }
    /// <summary>
    /// Held as a raw string; nothing in this class parses it, so any reader has to deserialize it
    /// itself.
    /// </summary>
    public string OrderJsonModel { get; set; }
    public long? DeletionReasonId { get; set; }
    public string DeletionReasonName { get; set; }
    public string Notes { get; set; }
    /// <summary>
    /// A list of warehouse ids sits beside the single WarehouseId and WarehouseName, and no code
    /// here keeps them in step.
    /// </summary>
    public IList<long> WarehouseIds { get; set; }
    public long? WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }
    public long? VendorId { get; set; }
    public string VendorName { get; set; }
}
