namespace OMS.ViewModels.SaleOrder.AllocationManagement.Interfaces;

public interface IAllocationManagementItemViewModel
{
    decimal RemainingQty { get; set; }

    void UpdateCounters();
}
