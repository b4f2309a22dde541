/*
 * One markup rule of a vendor: a nullable percent for a price level, a flag to override vendor
 * markup and an optional sale-order line link.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.Vendor
{
	public class VendorRateMarginModel : IdModel
	{
		public long? PriceLevelId { get; set; }
		public PriceLevelType PriceLevelType { get; set; }
		public long? VendorId { get; set; }
		public decimal? Percent { get; set; }
		public bool OverrideVendorMarkup { get; set; }
		public long? SaleOrderItemId { get; set; }
	}
}
