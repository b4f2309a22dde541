using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountAttentionReason
    {
        /// <summary>
        /// Zero is the default, meaning no attention reason applies to the row.
        /// </summary>
        [Name("")]
        [Description("")]
        None = 0,

        /// <summary>
        /// The item has neither stock on hand nor a default location, so no shelf exists to count.
        /// </summary>
        [Name("No inventory and no default location")]
        [Description("No inventory and no default location")]
        NoLocationOnFile = 1,

        [Name("No default location for zero stock")]
        [Description("No default location for zero stock")]
        NoDefaultLocationForZeroStock = 2,

        /// <summary>
        /// A location exists but is inactive, so the row cannot be sent there until it is changed.
        /// </summary>
        [Name("Location is inactive")]
        [Description("Location is inactive")]
        LocationInactive = 3,

        [Name("Location belongs to another warehouse")]
        [Description("Location belongs to another warehouse")]
        LocationInAnotherWarehouse = 4,

        /// <summary>
        /// A group cannot be counted as one shelf, so the assignment needs a real location.
        /// </summary>
        [Name("Assigned to a location group, not a countable location")]
        [Description("Assigned to a location group, not a countable location")]
        LocationIsAGroup = 5,

        [Name("Missing item or location information")]
        [Description("Missing item or location information")]
        MissingInformation = 6,

        /// <summary>
        /// A zero-stock item HAS a usable default location, but the program's
        /// ZeroStockHandling (or a per-rule ExtraItemPolicy) said not to
        /// count it. Distinct from NoDefaultLocationForZeroStock, which is
        /// "there is nowhere to send a counter" - here there is a place.
        /// </summary>
        [Name("Excluded by the zero-stock setting")]
        [Description("A usable default location exists, but this program or rule excludes zero stock")]
        ExcludedByStockPolicy = 7,

        /// <summary>
        /// The item has IN-STOCK on hand but its inventory record names NO location.
        /// Not a missing count setting - a data problem in Unleashed, so it cannot
        /// be fixed by configuring the program and must not be counted on its way in.
        /// </summary>
        [Name("In stock but the record has no location")]
        [Description("The item has stock on hand with no inventory location recorded, which is a data problem rather than a missing setting")]
        PositiveStockHasNoLocation = 8,

        /// <summary>
        /// The item has a NEGATIVE balance and its inventory record names NO
        /// location, so there is no shelf to count or correct. Kept apart from
        /// reason 8 because negative stock is always an error worth counting.
        /// </summary>
        [Name("Negative stock but the record has no location")]
        [Description("The item has a negative balance with no inventory location recorded, so there is no shelf to count or correct")]
        NegativeStockHasNoLocation = 9,

        /// <summary>
        /// The rule's ZeroStockSearchScopeIds were ALL withdrawn between
        /// SAVE and the sweep. Distinct from
        /// NoDefaultLocationForZeroStock, which means there was NO scope at
        /// all - here there WAS one, and it has become unusable.
        /// </summary>
        [Name("The rule's search locations are no longer usable")]
        [Description("Every location this rule was configured to check has become inactive or is no longer in this warehouse")]
        ZeroStockSearchScopeUnavailable = 10,

        [Name("Unspecified")]
        [Description("Unspecified")]
        Unspecified = 11,
    }
}
