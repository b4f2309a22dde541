/*
 * A vendor's margin percent for one price level, which is identified by id, type, name and code.
 * It also has a flag to override the vendor markup and an optional sale order item link.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Pricing;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Vendor;

public class VendorRateMargin : BaseDto, IPriceLevelDisplay
{
    public long? PriceLevelId { get; set; }
    public PriceLevelType PriceLevelType { get; set; }
    public string PriceLevelName { get; set; }
    public string PriceLevelCode { get; set; }

    public long? VendorId { get; set; }
    public decimal Percent { get; set; }
    public bool OverrideVendorMarkup { get; set; }

    public long? SaleOrderItemId { get; set; }
}
