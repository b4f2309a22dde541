/*
 * One row in the offer list, grouping the customers and items sent under a single offer group id;
 * Id is nullable as the interface requires.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Crm.Inventory;

public class CRMInventoryOfferListItemDto : IIdModel
{
	public Guid InventoryOfferGroupId { get; set; }

	public string OfferName { get; set; }

	public DateTime SentDate { get; set; }

	public IList<NameDto> Customers { get; set; }

	public IList<long> ItemIds { get; set; }

	public long? Id { get; set; }
}
