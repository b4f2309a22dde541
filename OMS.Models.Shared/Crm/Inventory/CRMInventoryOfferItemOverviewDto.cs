/*
 * Summary of one offer for an item's history: date, name, files, items, sender and status.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Storage;
using OMS.Shared.Common.Enums.Crm.Inventory;

namespace OMS.Models.Shared.Crm.Inventory;

public class CRMInventoryOfferItemOverviewDto : BaseDto
{
	public DateTime OfferDate { get; set; }
	public string OfferName { get; set; }
	public IList<FileModel> Files { get; set; }
	public IList<NameDto> Items { get; set; }
	public string UserName { get; set; }
	public InventoryOfferStatus Status { get; set; }
}
