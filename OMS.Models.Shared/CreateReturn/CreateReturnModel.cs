/*
 * Carries the ship order, shipping route and time zone identifiers for creating a return.
 */
namespace OMS.Models.Shared.CreateReturn
{
	public class CreateReturnModel
	{
		public long ShipOrderId { get; set; }
		public long ShippingRouteId { get; set; }
		public string TimeZoneId { get; set; }
	}
}
