/*
 * Carries one line of a customer statement as settable fields, with the three dates tagged
 * SkipUtcConversion.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Attributes;

namespace OMS.Reports.DataSources.CustomerStatementsReport;

[HighlightedClass]
public class CustomerStatementItemDataSourceRow
{
    [HighlightedMember, SkipUtcConversion] public DateTime? Date { get; set; }
    [HighlightedMember, SkipUtcConversion] public DateTime? OriginalOrderDate { get; set; }
    [HighlightedMember, SkipUtcConversion] public DateTime? ShippedDate { get; set; }
    [HighlightedMember] public string? Description { get; set; }
    [HighlightedMember] public decimal? OriginalAmount { get; set; }
    /// <summary>
    /// OpenBalance is the only non-nullable amount, so an unset row reads 0 here but null in
    /// OriginalAmount and Balance.
    /// </summary>
    [HighlightedMember] public decimal OpenBalance { get; set; }
    [HighlightedMember] public decimal? Balance { get; set; }
    [HighlightedMember] public int? Age { get; set; }
    [HighlightedMember] public bool ShowCurrent { get; set; }

    public override string ToString()
    {
        // The ! only silences the nullable warning, so a row with no Description returns null from
        // ToString.
        return Description!;
    }
}
