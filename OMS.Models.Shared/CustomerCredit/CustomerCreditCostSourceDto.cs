/*
 * Records how one customer credit line's cost was found: the source type and date, the calculated
 * cost, an optional source reference, and an optional total.
 */
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared.CustomerCredit;

public class CustomerCreditCostSourceDto
{
    public long CustomerCreditItemId { get; set; }
    public long ItemId { get; set; }
    public CustomerCreditCostSourceType CostSource { get; set; }
    public DateTime? SourceDate { get; set; }
    public decimal CalculatedCost { get; set; }
    public long? SourceReferenceId { get; set; }
    public string? SourceReferenceName { get; set; }
    public decimal? TotalAmount { get; set; }
}
