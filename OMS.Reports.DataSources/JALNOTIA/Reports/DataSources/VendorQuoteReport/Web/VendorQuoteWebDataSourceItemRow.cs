/*
 * Describes one item line of a web vendor quote report: name, SKU, description, quantity, unit,
 * rate, amount, delivery date, note and index, plus a flag for header rows.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources.VendorQuoteReport.Web;

[HighlightedClass]
public class VendorQuoteWebDataSourceItemRow
{
    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemSku { get; set; }

    [HighlightedMember]
    public string Description { get; set; }

    [HighlightedMember]
    public decimal? Qty { get; set; }

    [HighlightedMember]
    public string UnitOfMeasureName { get; set; }

    [HighlightedMember]
    public decimal? Rate { get; set; }

    [HighlightedMember]
    public decimal? Amount { get; set; }

    /// <summary>
    /// DeliveryDate is a string here, so any date formatting happens before the row is filled.
    /// </summary>
    [HighlightedMember]
    public string DeliveryDate { get; set; }

    [HighlightedMember]
    public string OrderNote { get; set; }

    [HighlightedMember]
    public int? Index { get; set; }

    [HighlightedMember]
    public bool IsHeader { get; set; }
}
