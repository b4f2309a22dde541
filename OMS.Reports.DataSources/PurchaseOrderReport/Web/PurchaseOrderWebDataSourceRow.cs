/*
 * The header row of the web purchase order report, built on BaseReportRow. It holds status codes,
 * vendor and warehouse details, totals, barcode, item name display mode, brands, categories, order
 * notes and the item lines. Expected and confirmed dates each appear as four parallel fields: a
 * single date, a from/to pair, a message string and a TimeFrameType. ToString yields the PO
 * number.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Reports.DataSources.PurchaseOrderReport.Web;

[HighlightedClass]
public class PurchaseOrderWebDataSourceRow : BaseReportRow
{
    /// <summary>
    /// Status and SubStatus are plain ints, and nothing here restricts their range.
    /// </summary>
    [HighlightedMember]
    public int Status { get; set; }

    [HighlightedMember]
    public string VendorPO { get; set; }

    [HighlightedMember]
    public int SubStatus { get; set; }

    [HighlightedMember]
    public DateTime? PODate { get; set; }

    [HighlightedMember]
    public DateTime? ExpectedDate { get; set; }

    [HighlightedMember]
    public DateTime? ExpectedDateFrom { get; set; }

    [HighlightedMember]
    public DateTime? ExpectedDateTo { get; set; }

    [HighlightedMember]
    public string ExpectedDateMessage { get; set; }

    /// <summary>
    /// This is a non-nullable enum, so an unset value is the enum's default (zero) member even when
    /// all the expected dates above are null.
    /// </summary>
    [HighlightedMember]
    public TimeFrameType ExpectedTimeFrameType { get; set; }

    [HighlightedMember]
    public DateTime? ConfirmedDate { get; set; }

    [HighlightedMember]
    public DateTime? ConfirmedDateFrom { get; set; }

    [HighlightedMember]
    public DateTime? ConfirmedDateTo { get; set; }

    [HighlightedMember]
    public string ConfirmedDateMessage { get; set; }

    [HighlightedMember]
    public TimeFrameType ConfirmedTimeFrameType { get; set; }

    [HighlightedMember]
    public string PONumber { get; set; }

    [HighlightedMember]
    public string TruckType { get; set; }

    [HighlightedMember]
    public string VendorAddress { get; set; }

    [HighlightedMember]
    public string VendorEmail { get; set; }

    [HighlightedMember]
    public string WharehouseName { get; set; }

    [HighlightedMember]
    public string WharehouseAddress { get; set; }

    /// <summary>
    /// Total and SubTotal are set independently, and the class does not derive either one from the
    /// Items.
    /// </summary>
    [HighlightedMember]
    public decimal? Total { get; set; }

    [HighlightedMember]
    public decimal? SubTotal { get; set; }

    [HighlightedMember]
    public string Barcode { get; set; }

    [HighlightedMember]
    public ItemNameDisplayMode ItemNameDisplayMode { get; set; }

    [HighlightedMember]
    public string Brands { get; set; }

    [HighlightedMember]
    public string Categories { get; set; }

    [HighlightedMember]
    public OrderNoteReportRow[] OrderNotes { get; set; }

    [HighlightedMember]
    public PurchaseOrderWebDataSourceItemRow[] Items { get; set; }

    /// <summary>
    /// Returns PONumber as the text form of the row, so the result is null when no PO number has
    /// been set.
    /// </summary>
    public override string ToString()
    {
        return PONumber;
    }
}
