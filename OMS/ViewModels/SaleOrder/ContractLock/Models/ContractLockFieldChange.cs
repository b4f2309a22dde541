/*
 * Records one changed field of an order line with its previous and current text values.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.SaleOrder.ContractLock.Models;

public class ContractLockFieldChange
{
    public ContractLockChangedField Field { get; set; }

    public string? Previous { get; set; }

    public string? Current { get; set; }
}
