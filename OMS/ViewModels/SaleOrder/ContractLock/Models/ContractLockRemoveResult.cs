/*
 * Output of the remove dialog, holding the trimmed reason.
 */
namespace OMS.ViewModels.SaleOrder.ContractLock.Models;

public class ContractLockRemoveResult
{
    public string? Reason { get; set; }
}
