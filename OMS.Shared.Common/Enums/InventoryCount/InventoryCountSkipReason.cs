using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// Zero means the item was not skipped.
    /// </summary>
    public enum InventoryCountSkipReason
    {
        [Name("")]
        [Description("")]
        None = 0,

        [Name("No Eligible Location")]
        [Description("No Eligible Location")]
        NoEligibleLocation = 1,

        /// <summary>
        /// AlreadyOnOpenCount applies to one item-location, while AllCandidatesAlreadyOnOpenCounts
        /// means the whole pass found nothing left to take.
        /// </summary>
        [Name("Already Being Counted")]
        [Description("Already Being Counted")]
        AlreadyOnOpenCount = 2,

        /// <summary>
        /// This is a capacity limit, not a problem with the item, so the item can be taken in a
        /// later pass.
        /// </summary>
        [Name("Maximum Rows Reached")]
        [Description("Maximum Rows Reached")]
        MaxRowsReached = 3,

        [Name("Item Inactive")]
        [Description("Item Inactive")]
        ItemInactive = 4,

        [Name("No Matching Sheet Rule")]
        [Description("No Matching Sheet Rule")]
        NoMatchingSheetRule = 5,

        /// <summary>
        /// The item has NEITHER stock on hand NOR a configured default
        /// location, so there is nowhere to send a counter.
        /// </summary>
        [Name("No Inventory Location")]
        [Description("Neither stock nor a configured default location, so there is nowhere to send a counter")]
        NoInventoryLocation = 6,

        /// <summary>
        /// This and RulePaused come from configuration, so they clear once the setting is changed
        /// and saved.
        /// </summary>
        [Name("Rotation Not Chosen")]
        [Description("Choose whether this warehouse rotates through items or locations, then save")]
        RotationBasisNotChosen = 7,

        [Name("Rule Paused")]
        [Description("This rule is paused and will not generate counts")]
        RulePaused = 8,

        /// <summary>
        /// EVERY candidate this pass chose between is already on an open count,
        /// so there was nothing left to take. Unlike the configuration-related
        /// reasons, here the configuration was fine and the candidates were
        /// simply taken.
        /// </summary>
        [Name("All Candidates Already Being Counted")]
        [Description("Every item-location due for counting is already on a count that is still open")]
        AllCandidatesAlreadyOnOpenCounts = 9
    }
}
