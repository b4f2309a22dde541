/*
 * List row for an account: its AccountId string, type id and name, a DefaultForType code, default
 * flags for cash, check and credit card, a transfer vendor flag and the balance.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ChartOfAccount;

public class ChartOfAccountListItemDto : NameDto
{
    public string AccountId { get; set; }

    public long AccountTypeId { get; set; }

    public string AccountTypeName { get; set; }

    public int? DefaultForType { get; set; }

    public bool IsDefaultForCash { get; set; }

    public bool IsDefaultForCheck { get; set; }

    public bool IsDefaultForCreditCard { get; set; }

    public bool IsTransferVendor { get; set; }

    public decimal Balance { get; set; }
}
