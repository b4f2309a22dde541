/*
 * Holds one option's text, optional amount and checked state; ToString shows only the text.
 */
namespace OMS.Domain.Models.SaleOrders
{
	public class SaleOrderItemVariationOptionModel
	{
		public string Text { get; set; }
		public decimal? Amount { get; set; }
		public bool IsChecked { get; set; }

		public override string ToString()
		{
			return Text;
		}
	}
}
