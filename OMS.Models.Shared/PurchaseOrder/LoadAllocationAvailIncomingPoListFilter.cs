/*
 * Adds a quantity to the inherited item, unit and warehouse filter.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class LoadAllocationAvailIncomingPoListFilter : LoadAllocationReservedPoListFilter
{
    public decimal Qty { get; set; }
}
