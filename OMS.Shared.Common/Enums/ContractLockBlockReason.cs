/*
 * Each refusal reason carries a display Name and Description; the values after None are implicit.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Why the server refused a save through the locked-sale-order gate.
/// </summary>
public enum ContractLockBlockReason
{
    /// <summary>
    /// None, the default 0, is the only member without Name and Description attributes.
    /// </summary>
    None = 0,
    [Name("Out of Balance")]
    [Description("Out of Balance")]
    OutOfBalance,
    [Name("Total Mismatch")]
    [Description("Total Mismatch")]
    ServerTotalMismatch,
    [Name("Invoice Total Changed")]
    [Description("Invoice Total Changed")]
    InvoiceTotalChanged,
    [Name("No Edit Permission")]
    [Description("No Edit Permission")]
    NoEditRight,
    /// <summary>
    /// Implicit numbering runs from OutOfBalance at 1 to NotSplittable at 5.
    /// </summary>
    [Name("Cannot Be Split")]
    [Description("Cannot Be Split")]
    NotSplittable
}
