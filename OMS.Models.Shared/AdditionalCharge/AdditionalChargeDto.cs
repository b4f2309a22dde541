/*
 * Describes one extra charge tied to an item by ItemId, with a custom dictionary entry and an
 * optional Cost.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;

namespace OMS.Models.Shared.AdditionalCharge;

public class AdditionalChargeDto : BaseDto
{
    public long ItemId { get; set; }

    public CustomDictionaryItemDto CustomDictionaryItem { get; set; }

    public decimal? Cost { get; set; }
}
