/*
 * Describes one stock line in an expiration-date report: item, location, expiry date, days left
 * and quantities. Qty may be blank, but AllocatedQty and AvailableQty are non-nullable and read
 * zero when unset.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ExpirationDateReport;

[HighlightedClass]
public class ExpirationDateDataSourceItemRow
{
    [HighlightedMember]
    public string? ItemName { get; set; }

    [HighlightedMember]
    public DateTime? ExpirationDate { get; set; }

    [HighlightedMember]
    public int? DaysToExpire { get; set; }

    [HighlightedMember]
    public string? LocationName { get; set; }

    [HighlightedMember]
    public decimal? Qty { get; set; }
    
    [HighlightedMember]
    public decimal AllocatedQty { get; set; }
    
    [HighlightedMember]
    public decimal AvailableQty { get; set; }
}
