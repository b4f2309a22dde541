/*
 * Landed cost amount for one chart of account id, which may be null.
 */
namespace OMS.Models.Shared.LandedCost;

public class LandedCostByAccountDto
{
    public long? ChartOfAccountId { get; set; }

    public decimal Amount { get; set; }
}
