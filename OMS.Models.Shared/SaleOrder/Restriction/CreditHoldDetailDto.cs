/*
 * Pairs the past-due and over-credit-limit details of a credit hold; either may be null.
 */
namespace OMS.Models.Shared.SaleOrder.Restriction;

public class CreditHoldDetailDto
{
    public PastDueDetailDto PastDue { get; set; }

    public OverCreditLimitDetailDto OverCreditLimit { get; set; }
}
