using System.Collections.Generic;
using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.SaleOrder.ContractLock.Helpers
{
    public interface IContractLockGrantsHelper
    {
        /// <summary>
        /// Builds the grants for one sale order from separate role group and user id lists for
        /// view, edit and remove.
        /// </summary>
        IList<ContractLockGrantDto> BuildGrants(
            long saleOrderId,
            IEnumerable<long> viewRoleGroupIds,
            IEnumerable<long> viewUserIds,
            IEnumerable<long> editRoleGroupIds,
            IEnumerable<long> editUserIds,
            IEnumerable<long> removeRoleGroupIds,
            IEnumerable<long> removeUserIds);

        /// <summary>
        /// Отдаёт id групп с указанным правом из набора грантов.
        /// </summary>
        IList<long> SelectRoleGroupIds(IEnumerable<ContractLockGrantDto> grants, ContractLockRights right);

        /// <summary>
        /// Отдаёт id пользователей с указанным правом из набора грантов.
        /// </summary>
        IList<long> SelectUserIds(IEnumerable<ContractLockGrantDto> grants, ContractLockRights right);

        /// <summary>
        /// Если отмечено Edit, Visible ставится тоже.
        /// </summary>
        ContractLockRights EnsureEditImpliesView(ContractLockRights rights);
    }
}
