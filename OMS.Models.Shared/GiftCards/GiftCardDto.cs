/*
 * Full gift card view: number, amount, active state, creation date, warehouse id and details, and
 * the card's list of transactions.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;

namespace OMS.Models.Shared.GiftCards;

public class GiftCardDto : NumberDto
{
	public decimal Amount { get; set; }

	public IList<GiftCardTransactionDto> Transactions { get; set; }

	public long? WarehouseId { get; set; }

	public WarehouseDto Warehouse { get; set; }

	public bool Active { get; set; }

	public bool CanDelete { get; set; }

	public DateTime CreateDate { get; set; }

	/// <summary>
	/// Optional offline id, also carried by the save request and the save result models.
	/// </summary>
	public long? OfflineId { get; set; }
}
