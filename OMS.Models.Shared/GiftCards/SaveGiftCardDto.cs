/*
 * Save request for a gift card with an optional amount and warehouse, initial and reopen flags,
 * and an offline id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.GiftCards;

public class SaveGiftCardDto : NumberDto
{
	public decimal? Amount { get; set; }

	public long? WarehouseId { get; set; }

	public bool IsInitial { get; set; }

	public bool IsReopen { get; set; }

	public long? OfflineId { get; set; }
}
