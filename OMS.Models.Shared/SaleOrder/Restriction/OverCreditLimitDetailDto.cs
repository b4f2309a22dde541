/*
 * Holds a customer's credit limit, current balance, amount over the limit, and open order and
 * invoice amounts, each nullable.
 */
namespace OMS.Models.Shared.SaleOrder.Restriction;

public class OverCreditLimitDetailDto
{
    public decimal? CreditLimit { get; set; }

    public decimal? CurrentBalance { get; set; }

    public decimal? OverCreditLimitAmount { get; set; }

    public decimal? OpenSoAmount { get; set; }

    public decimal? OpenInvoicesAmount { get; set; }
}
