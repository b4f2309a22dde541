/*
 * Report root for expiration dates. It adds a creation date and a list of item rows to the base
 * report row, and that list starts empty.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ExpirationDateReport;

[HighlightedClass]
public class ExpirationDateDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public DateTime? CreationDate { get; set; }

    [HighlightedMember]
    public IList<ExpirationDateDataSourceItemRow> Items { get; set; } = new List<ExpirationDateDataSourceItemRow>();
}
