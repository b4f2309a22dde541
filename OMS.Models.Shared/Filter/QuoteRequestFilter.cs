/*
 * Quote request criteria by request and shipment dates, numbers, address parts, vendor, weight
 * range, customer and customer type, bucket, carrier, pickup number and order statuses, with a
 * view-all flag and selected ids.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.QuoteRequest;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter;

public class QuoteRequestFilter : BaseFilter
{
    public DateTime? RequestDateFrom { get; set; }
    public DateTime? RequestDateTo { get; set; }
    public string RequestNumber { get; set; }
    public string BillNumber { get; set; }
    public string AddressLine { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public long? VendorId { get; set; }
    public decimal? WeightFrom { get; set; }
    public decimal? WeightTo { get; set; }
    public long? CustomerId { get; set; }
    public long? CustomerTypeId { get; set; }
    public DateTime? ShipmentDateFrom { get; set; }
    public DateTime? ShipmentDateTo { get; set; }
    public string SourceOrderNumber { get; set; }
    /// <summary>
    /// This enum is not nullable, so an unset bucket holds the enum's default value.
    /// </summary>
    public QuoteRequestBucket Bucket { get; set; }
    public long? BaseSaleOrderId { get; set; }
    public bool ViewAll { get; set; }
    public long? SCACNumberId { get; set; }
    public string PickupNumber { get; set; }

    /// <summary>
    /// Newtonsoft skips UserId when reading and writing JSON, so its value cannot come from a
    /// serialized request and must be assigned in code.
    /// </summary>
    [JsonIgnore]
    public long? UserId { get; set; }

    public IList<SaleOrderStatus> OrderStatuses { get; set; }
    public IList<long> SelectedIds { get; set; }
    public long? SalesRepId { get; set; }
}
