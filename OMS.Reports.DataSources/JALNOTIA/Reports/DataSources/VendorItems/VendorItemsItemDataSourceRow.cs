/*
 * Describes one vendor item in a report: last and list cost, available stock, IncomingPO quantity,
 * sales split into four age bands and the last counted date.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources.VendorItems;

[HighlightedClass]
public class VendorItemsItemDataSourceRow
{
    [HighlightedMember]
    public long? Id { get; set; }

    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public decimal? LastCost { get; set; }

    [HighlightedMember]
    public decimal? ListCost { get; set; }

    /// <summary>
    /// The stock and sales figures are plain decimals, so they read as zero when unset, while the
    /// costs and the date stay null.
    /// </summary>
    [HighlightedMember]
    public decimal Available { get; set; }

    [HighlightedMember]
    public decimal IncomingPO { get; set; }

    [HighlightedMember]
    public decimal SoldInLast30Days { get; set; }

    [HighlightedMember]
    public decimal SoldMore30Less60Days { get; set; }

    [HighlightedMember]
    public decimal SoldMore60Less90Days { get; set; }

    [HighlightedMember]
    public decimal SoldMore90Days { get; set; }

    [HighlightedMember]
    public DateTime? LastCountedDate { get; set; }
}
