/*
 * Compares a baseline list of contract lock line snapshots with the current list and returns the
 * line changes found between them.
 */
using System.Collections.Generic;
using OMS.ViewModels.SaleOrder.ContractLock.Models;

namespace OMS.ViewModels.SaleOrder.ContractLock.Helpers
{
    public interface IContractLockChangesHelper
    {
        IList<ContractLockLineChange> BuildChanges(
            IList<ContractLockLineSnapshot> baseline,
            IList<ContractLockLineSnapshot> current);
    }
}
