/*
 * Inventory offer statuses carrying Name, StatusColor and CanBeSelected attributes.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Crm.Inventory;

public enum InventoryOfferStatus
{
    /// <summary>
    /// None is marked CanBeSelected(false), while the four real statuses are marked true.
    /// </summary>
    [Name("None")]
    [CanBeSelected(false)]
    None = 0,

    [StatusColor("#F57C00")]
    [Name("Offer Sent")]
    [CanBeSelected(true)]
    OfferSent = 1,

    [StatusColor("#2196F3")]
    [Name("Responded")]
    [CanBeSelected(true)]
    Responded = 2,

    [StatusColor("#4CAF50")]
    [Name("Ordered")]
    [CanBeSelected(true)]
    Ordered = 3,

    [StatusColor("#757575")]
    [Name("Closed")]
    [CanBeSelected(true)]
    Closed = 4,

    /// <summary>
    /// All has no attributes and sits after the real statuses with value 5.
    /// </summary>
    All = 5,
}
