/*
 * Tells which way a document's carry-forward link points, with None meaning not linked.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum DocumentTagCarryForwardDirection
{
    [Name("Not linked")]
    None = 0,

    [Name("Carried forward from")]
    Source = 1,

    [Name("Carries forward to")]
    Destination = 2,
}
