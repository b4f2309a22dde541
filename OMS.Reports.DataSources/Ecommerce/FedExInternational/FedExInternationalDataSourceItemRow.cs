/*
 * Holds one line item of an international shipment report: quantity, unit of measure, unit and
 * total value, description and weight. Every property is nullable, so a report bound to it must
 * allow blank values.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Ecommerce.FedExInternational;

[HighlightedClass]
public class FedExInternationalDataSourceItemRow
{
    [HighlightedMember]
    public long? Id { get; set; }

    [HighlightedMember]
    public decimal? Qty { get; set; }

    [HighlightedMember]
    public string? UnitOfMeasureName { get; set; }

    [HighlightedMember]
    public decimal? UnitValue { get; set; }

    [HighlightedMember]
    public string? Description { get; set; }

    [HighlightedMember]
    public decimal? Weight { get; set; }

    [HighlightedMember]
    public decimal? TotalValue { get; set; }
}
