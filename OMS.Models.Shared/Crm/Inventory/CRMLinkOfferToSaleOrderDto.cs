/*
 * Links an existing offer to a sale order by id.
 */
namespace OMS.Models.Shared.Crm.Inventory;

public class CRMLinkOfferToSaleOrderDto
{
	public long SaleOrderId { get; set; }
	public long OfferId { get; set; }
}
