/*
 * Input model for the permissions dialog: the order id and its current grants, empty by default.
 */
using System.Collections.Generic;
using OMS.Models.Shared.SaleOrder.ContractLock;

namespace OMS.ViewModels.SaleOrder.ContractLock.Models;

public class ContractLockPermissionsInput
{
    public long SaleOrderId { get; set; }

    public IList<ContractLockGrantDto> Grants { get; set; } = new List<ContractLockGrantDto>();
}
