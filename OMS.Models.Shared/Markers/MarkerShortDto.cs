/*
 * Flat marker record on NameDto. Every numeric and id field is nullable, so an absent value
 * arrives as null rather than zero.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Markers;

public class MarkerShortDto : NameDto
{
    public decimal? Value { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public string UnitOfMeasure { get; set; }

    public long? ItemSetItemId { get; set; }

    public decimal? Qty { get; set; }

    public decimal? MarkerCount { get; set; }
}
