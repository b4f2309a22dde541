/*
 * Offer catalog states, each with a hex status color, a display name and CanBeSelected(true).
 * Draft is the zero default.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Crm.Inventory;

public enum OfferCatalogStatus
{
    [StatusColor("#757575")]
    [Name("Draft")]
    [CanBeSelected(true)]
    Draft = 0,

    [StatusColor("#4CAF50")]
    [Name("Active")]
    [CanBeSelected(true)]
    Active = 1,

    [StatusColor("#F57C00")]
    [Name("Archived")]
    [CanBeSelected(true)]
    Archived = 2,
}
