using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Ecommerce;

/// <summary>
/// Categorical interpretation of a channel's listing-confirm report on one
/// ecp_item_product row. Populated from ecp_item_product_status_information
/// rows of status_code = "sku_not_created" when ProcessManagement confirms a
/// listing_create / listing_update / listing_delete result.
///
/// The user-facing tooltips on the SKU grid's ⓘ icon read each value directly;
/// keeping the enum small and conventional means the tooltip text + any
/// downstream triage logic stay consistent.
/// </summary>
public enum EcpListingConfirmOutcome
{
    /// <summary>
    /// None has an empty label, so the tooltip shows nothing when no outcome applies.
    /// </summary>
    [Description("")]
    None = 0,

    [Description("Confirmed by channel")]
    Confirmed = 1,

    /// <summary>
    /// The member is Failed but the label says "Refused by channel".
    /// </summary>
    [Description("Refused by channel")]
    Failed = 2,

    [Description("Awaiting channel")]
    InFlight = 3,

    /// <summary>
    /// Unknown means no report came back; Missing means the channel reported that it does not know
    /// the SKU.
    /// </summary>
    [Description("No outcome reported")]
    Unknown = 4,

    [Description("Unknown to channel")]
    Missing = 5,
}

/// <summary>
/// This has no labels, and its Failed = 3 differs from EcpListingConfirmOutcome.Failed = 2.
/// </summary>
public enum EcpListingPushState
{
    None = 0,
    Pending = 1,
    Succeeded = 2,
    Failed = 3,
}
