/*
 * One price sheet entry, with its date, customer, offer group, linked orders and generated files.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Storage;

namespace OMS.Models.Shared.Crm.Inventory;

public class CRMInventoryOfferViewPriceSheetsListItemDto
{
	public DateTime Date { get; set; }

	public string CustomerName { get; set; }

	public Guid InventoryOfferGroupId { get; set; }

	public IList<NameDto> Orders { get; set; }

	public IList<FileModel> Files { get; set; }
}
