/*
 * Pairs a price level type with an optional rate and optional discount rate.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Models.Pricing
{
	public class PriceLevelRateModel
	{
		public PriceLevelType PriceLevelType { get; set; }

		public decimal? Rate { get; set; }

		public decimal? DiscountRate { get; set; }
	}
}
