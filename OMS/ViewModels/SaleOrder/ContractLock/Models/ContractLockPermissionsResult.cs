/*
 * Output of the permissions dialog: the grant list built from the user's selections.
 */
using System.Collections.Generic;
using OMS.Models.Shared.SaleOrder.ContractLock;

namespace OMS.ViewModels.SaleOrder.ContractLock.Models;

public class ContractLockPermissionsResult
{
    public IList<ContractLockGrantDto> Grants { get; set; } = new List<ContractLockGrantDto>();
}
