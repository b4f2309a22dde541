using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// The lifecycle state of one database's mirrored order as learned from the other database.
/// Single-column model: <see cref="None"/> means no lifecycle event has been received yet for
/// this database — the other database's balance is not yet known.
/// </summary>
public enum MultiStructureRelatedOrderState
{

    /// <summary>
    /// The member None is labelled "Unknown". Zero means no event has arrived yet, so the other
    /// database's balance is unknown, not zero.
    /// </summary>
    [Name("Unknown")]
    [Description("No lifecycle event has been received for the related order")]
    None = 0,

    [Name("Open")]
    [Description("The related order is open in the other system")]
    Open = 1,

    [Name("Closed")]
    [Description("The related order was closed in the other system")]
    Closed = 2,

    /// <summary>
    /// Voided and Deleted are separate states from Closed, each with its own value.
    /// </summary>
    [Name("Voided")]
    [Description("The related order was voided in the other system")]
    Voided = 3,

    [Name("Deleted")]
    [Description("The related order was deleted in the other system")]
    Deleted = 4,
    [Description("Blocked")]
    Blocked,
    [Description("In Progress")]
    InProgress,
}
