/*
 * A sent inventory offer as shown in the CRM, with its status, customer, sender, date, related
 * sale orders, e-mail content, files and item cost and quantity rows.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Storage;
using OMS.Shared.Common.Enums.Crm.Inventory;

namespace OMS.Models.Shared.Crm.Inventory;

public class CRMInventoryOfferDto : NameDto 
{ 
	public InventoryOfferStatus Status { get; set; }
	public string CustomerName { get; set; }
	public long CustomerId { get; set; }
	public string UserName { get; set; }
	public DateTime OfferDate { get; set; }
	public string OfferName { get; set; }
	public IList<NameDto> RelatedSaleOrders { get; set; }
	public long EmailId { get; set; }
	public IList<FileModel> Files { get; set; }
	public IList<ItemCostQtyDto> Items { get; set; }
	public string EmailSubject { get; set; }
	public string EmailMessage { get; set; }
}
