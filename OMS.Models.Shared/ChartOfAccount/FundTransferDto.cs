/*
 * Moves an amount from FromChartOfAccountId to ToChartOfAccountId, with a memo and transfer date.
 */
namespace OMS.Models.Shared.ChartOfAccount;

public class FundTransferDto
{
    public long ToChartOfAccountId { get; set; }
    
    public long FromChartOfAccountId { get; set; }
    
    public decimal Amount { get; set; }
    
    public string Memo { get; set; }
    
    public DateTime TransferDate { get; set; }
}
