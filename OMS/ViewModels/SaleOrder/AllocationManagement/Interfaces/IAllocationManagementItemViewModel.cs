/*
 * Allocation management row contract: a settable remaining quantity and a call that recomputes the
 * row's counters.
 */
using OMS.Utils;

namespace OMS.ViewModels.SaleOrder.AllocationManagement.Interfaces;

public interface IAllocationManagementItemViewModel
{
    #region SyncProperties

    decimal RemainingQty { get; set; }

    #endregion SyncProperties

    #region SyncMethods

    /// <summary>
    /// Update item properties.
    /// </summary>
    void UpdateCounters();

    #endregion
}
