/*
 * Item status on a vendor quote; implicit values give None 0, ItemUnavailable 1 and ItemAvailable
 * 2, so Quoted = 3 follows on without a gap.
 */
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums
{
    public enum VendorQuoteItemStatus
    {
        [Description("None")]
        None,
        [Description("Item Unavailable")]
        ItemUnavailable,
        [Description("Item Available")]
        ItemAvailable,

        [Description("Quoted")]
        Quoted = 3,
    }
}
