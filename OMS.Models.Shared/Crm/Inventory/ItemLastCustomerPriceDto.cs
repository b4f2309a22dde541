/*
 * Holds an item's last price charged to a customer; the value is null when none is known.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Crm.Inventory;

public class ItemLastCustomerPriceDto : BaseDto
{
	public decimal? LastCustomerPrice { get; set; }
}
