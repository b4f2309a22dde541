/*
 * Holds the column-name strings and TableKey for a gift certificate history report of five
 * columns.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class GiftCertificatesHistoryReportColumns
{
    public const string TableKey = nameof(GiftCertificatesHistoryReportColumns);

    public const string GiftCardNumber = "Gift Card #";
    public const string Date = "Date";
    public const string Amount = "Amount";
    public const string OpenBalance = "Open Balance";
    /// <summary>
    /// The value is the whole phrase "Can be used only at".
    /// </summary>
    public const string CanBeUsedOnlyAt = "Can be used only at";
}
