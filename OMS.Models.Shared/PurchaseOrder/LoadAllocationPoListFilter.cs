/*
 * Adds a flag for including draft purchase orders to the base filter.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class LoadAllocationPoListFilter : LoadAllocationReservedPoListFilter
{
    public bool IncludePoDraft { get; set; }
}
