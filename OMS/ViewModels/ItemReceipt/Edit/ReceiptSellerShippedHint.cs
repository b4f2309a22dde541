/*
 * Returns null when the seller shipped nothing (null, 0 or negative). Otherwise it formats both
 * quantities into a resource string, and a missing open quantity is shown as 0.
 */
using OMS.Resources;
using OMS.Shared.Common;

namespace OMS.ViewModels.ItemReceipt.Edit
{
	/// <summary>Tooltip text with the seller shipped and PO open quantities.</summary>
	public static class ReceiptSellerShippedHint
	{
		public static string? Tooltip(decimal? sellerShippedQty, decimal? openOnPoQty)
		{
			if (sellerShippedQty == null || sellerShippedQty.Value <= 0m)
				return null;

			return string.Format(
				OMS.Resources.Dictionary.m_receiptSellerShippedTooltip,
				Quantity(sellerShippedQty.Value),
				Quantity(openOnPoQty ?? 0m));
		}

		private static string Quantity(decimal value)
			=> string.Format(RoundConstants.QtyShortStringFormat, value);
	}
}
