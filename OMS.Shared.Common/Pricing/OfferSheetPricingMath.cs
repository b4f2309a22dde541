namespace OMS.Shared.Common.Pricing
{
	/// <summary>
	/// MSRP discount of a price relative to MSRP: (MSRP - sellingPrice) / MSRP.
	/// </summary>
	public static class OfferSheetPricingMath
	{
		public static decimal MsrpDiscountFraction(decimal msrp, decimal sellingPrice)
		{
			// A zero or negative MSRP gives 0 instead of dividing by zero.
			if (msrp <= 0m)
			{
				return 0m;
			}

			// A price above MSRP gives a negative result: MSRP 100, price 120 gives -0.2.
			return (msrp - sellingPrice) / msrp;
		}

		/// <summary>
		/// MSRP 80, price 60 gives 25.
		/// </summary>
		public static decimal MsrpDiscountPercent(decimal msrp, decimal sellingPrice) =>
			MsrpDiscountFraction(msrp, sellingPrice) * 100m;
	}
}
