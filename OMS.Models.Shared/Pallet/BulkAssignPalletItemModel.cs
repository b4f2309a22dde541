/*
 * Row model for bulk-assigning ship order items to pallets, holding item, order, barcode and tag
 * details plus case and unit quantities. Increase and Decrease work in cases when showCases is set
 * and UnitPerCase is positive, and move TotalQty by the matching number of units. Otherwise they
 * change only TotalQty. GetFullQty reads back the side that matches the mode.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Tags;

namespace OMS.Models.Shared.Pallet;

public class BulkAssignPalletItemModel
{
    /// <summary>
    /// Newtonsoft.Json skips this property, so it is never written to or read from JSON.
    /// </summary>
    [JsonIgnore] public Guid InternalId { get; set; }
    public long ItemId { get; set; }
    public long ShipOrderItemId { get; set; }
    public long ShipOrderId { get; set; }
    public string ShipOrderNumber { get; set; }
    public long CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string ItemName { get; set; }
    public long? ImageId { get; set; }
    public string ItemDescription { get; set; }
    public decimal? CasesQty { get; set; }
    public decimal? TotalQty { get; set; }
    public long? PalletId { get; set; }
    public decimal? UnitPerCase { get; set; }
    public string SkuBarcode { get; set; }
    public string BarcodeForPrint { get; set; }
    public string UpcBarcode { get; set; }
    public string ManufacturerPartNumber { get; set; }
    public decimal Amount { get; set; }
    public string Brand { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
    public bool IsLinkedOrder { get; set; }
    public bool CanCreateLabel { get; set; }

    /// <summary>
    /// Null quantities count as zero here.
    /// </summary>
    public bool IsZeroQty()
    {
        return CasesQty.GetValueOrDefault() == 0 && TotalQty.GetValueOrDefault() == 0;
    }

    /// <summary>
    /// With UnitPerCase 12 and increaseQty 2 in case mode, CasesQty rises by 2 and TotalQty by 24.
    /// A null CasesQty or TotalQty stays null, because lifted decimal addition yields null.
    /// </summary>
    public void Increase(bool showCases, decimal increaseQty)
    {
        if (showCases && this.UnitPerCase > 0)
        {
            this.CasesQty += increaseQty;
            this.TotalQty += this.UnitPerCase * increaseQty;
            return;
        }

        this.TotalQty += increaseQty;
    }

    /// <summary>
    /// Mirrors Increase: in case mode with UnitPerCase 12, decreaseQty 1 takes 1 from CasesQty and
    /// 12 from TotalQty.
    /// </summary>
    public void Decrease(bool showCases, decimal decreaseQty)
    {
        if (showCases && this.UnitPerCase > 0)
        {
            this.CasesQty -= decreaseQty;
            this.TotalQty -= this.UnitPerCase * decreaseQty;
            return;
        }

        this.TotalQty -= decreaseQty;
    }

    /// <summary>
    /// Case mode here needs UnitPerCase only to have a value, even zero, while Increase and
    /// Decrease need it to be positive. A null quantity returns 0.
    /// </summary>
    public decimal GetFullQty(bool showCases)
    {
        if (showCases && this.UnitPerCase.HasValue)
        {
            return this.CasesQty ?? 0.0m;
        }

        return this.TotalQty ?? 0.0m;
    }
}
