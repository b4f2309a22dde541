/*
 * Asks for the price sheet details of an offer group for the given customers.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Crm.Inventory;

public class CRMInventoryOfferLoadPriceSheetInfosModel
{
	public Guid InventoryOfferGroupId { get; set; }

	public IList<long> CustomerIds { get; set; }
}
