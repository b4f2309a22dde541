/*
 * Holds one price history row for an item, with three parallel groups of fields for a bill, a
 * purchase order and a vendor quote. Each group has its own id, date, number, vendor, list cost,
 * quantity, unit cost and amount. VendorName picks one vendor from these groups, and the unit of
 * measure is sent as text.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Item.Item;

public class ItemPriceHistoryDto : BaseDto, IUomItemPriceHistory
{
    public long? VendorId { get; set; }

    /// <summary>
    /// Uses the bill vendor when it is non-empty, otherwise the purchase order vendor, which may
    /// itself be null. The vendor quote vendor never takes part in this choice.
    /// </summary>
    public string VendorName
    {
        get { return !string.IsNullOrEmpty(BillVendor) ? BillVendor : PoVendor; }
    }

    public long? BillId { get; set; }

    public DateTime? BillDate { get; set; }

    public string BillNumber { get; set; }

    public string BillVendor { get; set; }

    public decimal? BillVendorListCost { get; set; }

    public decimal? BillItemQty { get; set; }

    public decimal? BillItemCost { get; set; }

    public decimal? BillItemAmount { get; set; }

    public long? PurchaseOrderId { get; set; }

    public DateTime? PoDate { get; set; }

    public string PoNumber { get; set; }

    public string PoVendor { get; set; }

    public decimal? PoVendorListCost { get; set; }

    public decimal? PoItemQty { get; set; }

    public decimal? PoItemCost { get; set; }

    public decimal? PoItemAmount { get; set; }

    public long? VendorQuoteId { get; set; }

    public DateTime? VendorQuoteDate { get; set; }

    public string VendorQuoteNumber { get; set; }

    public string VendorQuoteVendor { get; set; }

    public decimal? VendorQuoteVendorListCost { get; set; }

    public decimal? VendorQuoteItemQty { get; set; }

    public decimal? VendorQuoteItemCost { get; set; }

    public decimal? VendorQuoteItemAmount { get; set; }

    /// <summary>
    /// Only the unit of measure text below is serialized; the key stays server-side.
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public string UnitOfMeasure { get; set; }
}
