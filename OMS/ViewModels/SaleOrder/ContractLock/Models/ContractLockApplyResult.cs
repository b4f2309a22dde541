/*
 * Carries the apply dialog's output back to the caller: the reason, the invoice inheritance flag
 * and the built grants.
 */
using System.Collections.Generic;
using OMS.Models.Shared.SaleOrder.ContractLock;

namespace OMS.ViewModels.SaleOrder.ContractLock.Models;

public class ContractLockApplyResult
{
    public string? Reason { get; set; }

    public bool InheritOnInvoices { get; set; }

    public IList<ContractLockGrantDto> Grants { get; set; } = new List<ContractLockGrantDto>();
}
