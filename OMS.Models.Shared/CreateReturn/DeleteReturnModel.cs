/*
 * Identifies the shipping route and customer credit that a return deletion targets.
 */
namespace OMS.Models.Shared.CreateReturn;

public class DeleteReturnModel
{
	public long ShippingRouteId { get; set; }
	public long CustomerCreditId { get; set; }
}
