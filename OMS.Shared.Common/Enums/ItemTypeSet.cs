using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// A set of item types that a document's items are picked from.
/// </summary>
public enum ItemTypeSet
{
    /// <summary>
    /// The item types a sales invoice bills.
    /// </summary>
    [Description("Sales Invoice")]
    SalesInvoice = 0,
}
