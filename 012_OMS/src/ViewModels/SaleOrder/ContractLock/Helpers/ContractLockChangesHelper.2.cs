using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.ViewModels.SaleOrder.ContractLock.Models;
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.ContractLock.Helpers;

/// <summary>
/// Compares the baseline lines with the current lines and returns the per-line changes shown in the
/// lock popup.
/// </summary>
public interface IContractLockChangesHelper
{
    IList<ContractLockLineChange> BuildChanges(IList<ContractLockLineSnapshot> baseline, IList<ContractLockLineSnapshot> current);
}

/// <summary>
/// Viewer context: can this user view, or edit, or remove a lock. Here "view"
/// is the weakest right and simply means the user can see the order locked.
/// </summary>
public interface IContractLockGrantsHelper
{
    /// <summary>
    /// Builds one grant list for an order from the role group and user ids for each right. Each id
    /// list is passed separately for view, edit and remove.
    /// </summary>
    IList<ContractLockGrantDto> BuildGrants(long saleOrderId, IEnumerable<long> viewRoleGroupIds,
        IEnumerable<long> viewUserIds,
        IEnumerable<long> editRoleGroupIds,
        IEnumerable<long> editUserIds,
        IEnumerable<long> removeRoleGroupIds,
        IEnumerable<long> removeUserIds);

    /// <summary>
    /// Reverse of BuildGrants. Gets the ids that hold a given right, for filling in the pickers.
    /// </summary>
    IList<long> SelectRoleGroupIds(IEnumerable<ContractLockGrantDto> grants, Shared.Common.Enums.ContractLockRights right);

    IList<long> SelectUserIds(IEnumerable<ContractLockGrantDto> grants, Shared.Common.Enums.ContractLockRights right);

    /// <summary>
    /// Edit or Remove without View is an unusable lock, because the grant could
    /// never be reached from the Details Request popup. Normalising on save
    /// keeps the badge, the right and the row storage consistent:
    /// Edit -> View, Remove -> View + Edit.
    /// </summary>
    Shared.Common.Enums.ContractLockRights EnsureEditImpliesView(Shared.Common.Enums.ContractLockRights rights);
}
