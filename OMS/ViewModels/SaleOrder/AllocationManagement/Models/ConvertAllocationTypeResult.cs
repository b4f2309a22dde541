/*
 * Holds an allocation type together with its not-reserve allocation subtype as one result.
 */
namespace OMS.ViewModels.SaleOrder.AllocationManagement.Models;

public class ConvertAllocationTypeResult
{
    public Shared.Common.Enums.AllocationType AllocationType { get; set; }
    public Shared.Common.Enums.SaleOrder.NotReserveAllocationSubType NotReserveAllocationSubType { get; set; }
}
