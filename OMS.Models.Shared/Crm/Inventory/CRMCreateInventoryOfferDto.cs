/*
 * Request to create an inventory offer: recipients, offer name, optional group id, per-item
 * choices and attached file ids.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;

namespace OMS.Models.Shared.Crm.Inventory;

public class CRMCreateInventoryOfferDto
{
	public IList<EmailModel> Emails { get; set; }
	public string OfferName { get; set; }
	public Guid? InventoryOfferGroupId { get; set; }
	public IList<CRMInventoryOfferItemDto> Items { get; set; }
	public IList<long> FileIds { get; set; }
}
