/*
 * One page of a run's register, found by RunId and PageIndex, held as a JSON string.
 */
namespace OMS.Models.Shared.Reports;

public class InventoryReconciliationRegisterPageModel
{
    public Guid RunId { get; set; }
    public int PageIndex { get; set; }
    public string? RegisterJson { get; set; }
}
