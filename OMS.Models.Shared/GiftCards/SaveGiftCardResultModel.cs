/*
 * Result of a gift card save: the saved card, an optional transaction id, the reopen flag, the
 * refill amount and the offline id.
 */
namespace OMS.Models.Shared.GiftCards;

public class SaveGiftCardResultModel
{
	public GiftCardDto GiftCard { get; set; }

	public long? TransactionId { get; set; }

	public bool IsReopen { get; set; }

	public decimal? RefillAmount { get; set; }

	public long? OfflineId { get; set; }
}
