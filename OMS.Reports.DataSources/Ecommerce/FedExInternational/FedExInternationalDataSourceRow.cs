/*
 * Carries one order's header for an international shipment report, with its line items held in
 * Items as rows of the item class beside it. Most header fields are nullable. PackageCount,
 * TotalWeight and Total are non-nullable, so they read zero when nothing sets them.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Ecommerce.FedExInternational;

[HighlightedClass]
public class FedExInternationalDataSourceRow
{
    [HighlightedMember]
    public long? Id { get; set; }

    [HighlightedMember]
    public string? OrderNumber { get; set; }

    [HighlightedMember]
    public DateTime? OrderDate { get; set; }

    [HighlightedMember]
    public string? ShipFrom { get; set; }

    [HighlightedMember]
    public string? ShipTo { get; set; }

    [HighlightedMember]
    public string? ExportCountry { get; set; }

    [HighlightedMember]
    public string? DestinationCountry { get; set; }

    [HighlightedMember]
    public int PackageCount { get; set; }

    [HighlightedMember]
    public decimal TotalWeight { get; set; }

    /// <summary>
    /// Items starts as an empty array, so a report bound to an order with no lines sees zero item
    /// rows rather than null.
    /// </summary>
    [HighlightedMember]
    public FedExInternationalDataSourceItemRow[] Items { get; set; } = [];

    [HighlightedMember]
    public decimal Total { get; set; }

    [HighlightedMember]
    public DateTime? ShipDate { get; set; }

    [HighlightedMember]
    public string? FooterNumber { get; set; }
}
