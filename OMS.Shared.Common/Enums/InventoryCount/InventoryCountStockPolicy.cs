/*
 * How one stock branch is placed on sheets: left out, combined with the normal sheets, or put on a
 * separate sheet; Exclude is the zero value, so an unset policy reads as Exclude.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountStockPolicy
    {
        [Name("Exclude")]
        [Description("Exclude")]
        Exclude = 0,

        [Name("Combine with normal sheets")]
        [Description("Combine with normal sheets")]
        Combine = 1,

        [Name("Separate sheet")]
        [Description("Separate sheet")]
        Separate = 2,

        [Description("Ask Counter")]
        AskCounter = 3,
        [Description("Suggest Without Proposing")]
        SuggestWithoutProposing = 4,
    }
}
