/*
 * Describes one item line of a transfer order report: quantities, case and pallet figures, unit of
 * measure, area, row number and extra column values. The class implements IAreaHeader, and the
 * DevExpress attributes on the class and every member make them highlighted in the report
 * designer's object data source wizard.
 */
using DevExpress.DataAccess.ObjectBinding;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.TransferOrder;

[HighlightedClass]
public class TransferOrderDataSourceItemRow : IAreaHeader
{
    [HighlightedMember]
    public string Upc { get; set; }

    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    /// <summary>
    /// Qty is the only quantity here that is not nullable, so it reads as zero when unset, while
    /// the case and pallet figures stay null.
    /// </summary>
    [HighlightedMember]
    public decimal Qty { get; set; }

    [HighlightedMember]
    public decimal? CasePack { get; set; }

    [HighlightedMember]
    public decimal? QtyCasePack { get; set; }
  
    [HighlightedMember]
    public decimal? CasePerPallet { get; set; }

    [HighlightedMember]
    public decimal? NumberOfPallets { get; set; }

    [HighlightedMember]
    public string UnitOfMeasureName { get; set; }

    [HighlightedMember]
    public string Pallets { get; set; }

    [HighlightedMember]
    public int? RowNumber { get; set; }

    [HighlightedMember]
    public long? AreaId { get; set; }
    
    [HighlightedMember]
    public string AreaName { get; set; }

    [HighlightedMember]
    public IList<string> CustomColumnValues { get; set; }

    /// <summary>
    /// Defaults to false, so a row is not a header unless this is set.
    /// </summary>
    [HighlightedMember]
    public bool IsHeader { get; set; }
}
