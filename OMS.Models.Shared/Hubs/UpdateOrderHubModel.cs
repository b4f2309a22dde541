using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Hubs;

/// <summary>
/// Order change notice sent through the hub.
/// </summary>
public class UpdateOrderHubModel
{
	public long OrderId { get; set; }

	public BusinessObjectType OrderType { get; set; }

	public OrderUpdateAction Action { get; set; }

	public long? UpdatedByUserId { get; set; }

	/// <summary>
	/// The order's customer and total after the change.
	/// </summary>
	public long? CustomerId { get; set; }

	public decimal Total { get; set; }

	public string GetKey()
	{
		// Key puts the type first, e.g. type 5 and order 100 give "5-100"; the same id under
		// another order type gives a different key.
		return $"{(int)OrderType}-{OrderId}";
	}
}
