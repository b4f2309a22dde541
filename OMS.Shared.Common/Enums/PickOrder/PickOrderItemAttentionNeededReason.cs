/*
 * Attention reasons as bit flags, so a line can have several; for example Damaged | Other is 1 + 4
 * = 5.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PickOrder
{
    [Flags]
    public enum PickOrderItemAttentionNeededReason
    {
        [Description("None")]
        None = 0,
        [Description("Damaged")]
        Damaged = 1 << 0,
        [Description("Substitute")]
        Substitute = 1 << 1,
        [Description("Other")]
        Other = 1 << 2,
    }
}
