/*
 * Holds one purchase order expense line with account, memo, amount and bill number; Id is
 * non-nullable, so it reads 0 until set.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PurchaseOrderReport;

[HighlightedClass]
public class PurchaseOrderDataSourceExpenseRow
{
    [HighlightedMember]
    public long Id { get; set; }

    [HighlightedMember]
    public string Account { get; set; }

    [HighlightedMember]
    public string Memo { get; set; }

    [HighlightedMember]
    public decimal? Amount { get; set; }

    [HighlightedMember]
    public string BillNumber { get; set; }

    [HighlightedMember]
    public int? RowNumber { get; set; }
}
