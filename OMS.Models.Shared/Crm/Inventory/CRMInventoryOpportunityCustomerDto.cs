/*
 * A customer candidate for an inventory offer, with their last order date and the number of offers
 * already sent.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Crm.Inventory;

public class CRMInventoryOpportunityCustomerDto : BaseDto
{
	public string CustomerName { get; set; }
	public string CustomerDisplayName { get; set; }
	public DateTime? LastOrderDate { get; set; }
	public int OffersSent { get; set; }
}
