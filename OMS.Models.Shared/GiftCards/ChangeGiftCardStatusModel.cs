/*
 * Carries an id model plus the active flag to set on a gift card.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.GiftCards;

public class ChangeGiftCardStatusModel : IdModel
{
	public bool Active { get; set; }
}
