/*
 * Deposit into one target account, with transaction links, deposit lines and an optional date;
 * neither array is initialised here.
 */
namespace OMS.Models.Shared.ChartOfAccount;

public class MakeDepositDto
{
    public long ToChartOfAccountId { get; set; }

    public AccountTransactionCustomerDto[] AccountingTransactions { get; set; }

    public DepositItemDto[] DepositList { get; set; }

    public DateTime? DepositDate { get; set; }
}
