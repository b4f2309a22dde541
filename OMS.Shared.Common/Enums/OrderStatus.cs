/*
 * Each status is sent by its number, so once orders carry a value it must not be renumbered or
 * reused, and a new status takes the next free number. The Description text is what a screen shows
 * for it.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Status of an e-commerce channel order, as the dashboard's order counts and detail lists
    /// send it to the server (as its number).
    /// </summary>
    public enum OrderStatus
    {
        [Description("Pending Review")]
        PendingReview = 0,
        [Description("Ready To Ship")]
        ReadyToShip = 1,
        [Description("Released")]
        Released = 2,
        [Description("Voided")]
        Voided = 3,
        [Description("Rejected")]
        Rejected = 4,
        [Description("Cancelled")]
        Cancelled = 5,
        [Description("WIP")]
        Wip = 6,
        [Description("Skipped")]
        Skipped = 7,
        [Description("Hold")]
        Hold = 8,
        [Description("Skipped No Stock")]
        SkippedNoStock = 9,
        /// <summary>
        /// Statuses 10 through 14 each name the kind of mapping an order still needs, one kind per
        /// status.
        /// </summary>
        [Description("Required Mapping SKUs")]
        RequiredMappingSkus = 10,
        [Description("Required Mapping Shipping")]
        RequiredMappingShipping = 11,
        [Description("Required Mapping Accessorial")]
        RequiredMappingAccessorial = 12,
        [Description("Required Mapping Packaging")]
        RequiredMappingPackaging = 13,
        [Description("Required Mapping Bill Of Lading")]
        RequiredMappingBillOfLading = 14,

        /// <summary>
        /// Approved and Prepared come after the mapping group as 15 and 16, so they sort after it
        /// by number.
        /// </summary>
        [Description("Approved")]
        Approved = 15,
        [Description("Prepared")]
        Prepared = 16,
    }
}
