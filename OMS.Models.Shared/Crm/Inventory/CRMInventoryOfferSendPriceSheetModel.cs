using OMS.Models.Shared.BrandOpportunity;

namespace OMS.Models.Shared.Crm.Inventory;

/// <summary>
/// Request to email one offer group's price sheet to several customers, each with its own
/// recipients.
/// </summary>
public class CRMInventoryOfferSendPriceSheetModel
{
	public Guid InventoryOfferGroupId { get; set; }

	public IList<long> FileIds { get; set; }

	public string EmailSubject { get; set; }

	public string EmailBody { get; set; }

	public DateTime? ScheduleDate { get; set; }

	public IList<SendEmailCustomerModel> Customers { get; set; }
}
