/*
 * Carries a variation's description, optional item id and extra charge, which is zero when unset.
 */
namespace OMS.Domain.Models.SaleOrders
{
	public class SaleOrderItemVariationResultModel
	{
		public string ItemVariationDescription { get; set; }
		public decimal AdditionalChargesAmount { get; set; }
		public long? ItemId { get; set; }
	}
}
