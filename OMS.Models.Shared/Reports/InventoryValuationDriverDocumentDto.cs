/*
 * One document behind a valuation driver: type, number, entity, local date, amount, memo and
 * optional OMS and Qb values for comparison.
 */
namespace OMS.Models.Shared.Reports;

public class InventoryValuationDriverDocumentDto
{
    public string DriverType { get; set; } = null!;
    public string? Number { get; set; }
    public string? EntityName { get; set; }
    public DateTime? DocLocalDate { get; set; }
    public decimal Amount { get; set; }
    public string? Memo { get; set; }
    public decimal? OmsValue { get; set; }
    public decimal? QbValue { get; set; }
}
