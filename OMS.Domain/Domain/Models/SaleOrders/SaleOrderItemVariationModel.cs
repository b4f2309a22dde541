/*
 * Pairs an optional item id with a question text as plain data.
 */
namespace OMS.Domain.Models.SaleOrders
{
	public class SaleOrderItemVariationModel
	{
		public long? ItemId { get; set; }
		public string Question { get; set; }
	}
}
