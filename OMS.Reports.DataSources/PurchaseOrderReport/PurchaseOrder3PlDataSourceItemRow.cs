/*
 * Holds one item line for a purchase order 3Pl report, with PO, container, expected date, SKU and
 * quantities. The class and all its properties carry DevExpress highlight attributes for the data
 * source wizard.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PurchaseOrderReport;

[HighlightedClass]
public class PurchaseOrder3PlDataSourceItemRow
{
    [HighlightedMember]
    public long? Id { get; set; }

    [HighlightedMember]
    public string PoNumber { get; set; }

    [HighlightedMember]
    public string SltNumber { get; set; }

    [HighlightedMember]
    public string ContainerNumber { get; set; }

    [HighlightedMember]
    public DateTime? ExpectedDate { get; set; }

    [HighlightedMember]
    public string Sku { get; set; }

    [HighlightedMember]
    public string Description { get; set; }

    /// <summary>
    /// The three quantities are stored independently; no property here computes one from another,
    /// so the code that fills the row keeps them consistent.
    /// </summary>
    [HighlightedMember]
    public decimal? CartonQty { get; set; }

    [HighlightedMember]
    public decimal? QtyInCarton { get; set; }

    [HighlightedMember]
    public decimal? UnitQty { get; set; }

    [HighlightedMember]
    public string Uom { get; set; }
}
