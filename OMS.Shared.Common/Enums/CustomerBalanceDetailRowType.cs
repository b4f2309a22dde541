namespace OMS.Shared.Common.Enums;

/// <summary>
/// Row kind for the Customer Balance Detail report.
/// </summary>
public enum CustomerBalanceDetailRowType
{
    /// <summary>
    /// Values are implicit 0 to 3 with no attributes, so reordering changes stored or compared
    /// values.
    /// </summary>
    Transaction,
    CustomerHeader,
    ParentOtherHeader,
    CustomerTotal,

    DocumentHeader = 4,
    Document = 5,
    Detail = 6,
    GroupHeader = 7,
    NotesGroupHeader = 8,
}
