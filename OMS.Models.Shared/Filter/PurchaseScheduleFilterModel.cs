/*
 * Purchase schedule criteria with optional PO send, PO arrival and next cut-off date ranges, brand
 * ids and a vendor, plus a flag about purchase orders whose cut-off date was missed.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class PurchaseScheduleFilterModel : BaseFilter
{
    public DateTime? PoSendDateFrom { get; set; }
    public DateTime? PoSendDateTo { get; set; }
    public DateTime? PoArrivalDateFrom { get; set; }
    public DateTime? PoArrivalDateTo { get; set; }
    public DateTime? NextCutOfDateFrom { get; set; }
    public DateTime? NextCutOfDateTo { get; set; }
    public IList<long> BrandIds { get; set; }
    public long? VendorId { get; set; }
    public bool SkipMissedCutOfDatePurchaseOrders { get; set; }
}
