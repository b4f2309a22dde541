/*
 * One simplified purchase line: item name, description and a nullable quantity that stays null
 * when none is given.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PurchaseOrderReport;

[HighlightedClass]
public class SimplifiedPurchaseItemDataSourceRow
{
    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public decimal? Qty { get; set; }
}
