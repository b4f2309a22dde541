/*
 * Lists the stages of an item in the attention queue, going by the member descriptions: flagged
 * for lacking a location, given one, put on a count sheet, or dismissed with a reason.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountAttentionState
    {
        /// <summary>
        /// As the zero value this is what an unassigned field holds; its Name is empty, but its
        /// Description reads "Not set".
        /// </summary>
        [Name("")]
        [Description("Not set")]
        None = 0,

        [Name("Needs attention")]
        [Description("No location to send a counter to, and nobody has resolved it yet")]
        NeedsAttention = 1,

        [Name("Resolved")]
        [Description("Somebody supplied a location - ready to be put on a count sheet")]
        Resolved = 2,

        [Name("Counted")]
        [Description("A count sheet was generated for it, so it has left the queue")]
        Counted = 3,

        [Name("Dismissed")]
        [Description("Deliberately excluded, with a reason recorded")]
        Dismissed = 4,
        [Name("Unspecified")]
        [Description("Unspecified")]
        Unspecified = 5,
    }
}
