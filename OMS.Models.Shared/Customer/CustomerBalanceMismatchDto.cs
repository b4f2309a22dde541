/*
 * Reports a customer whose summary and detail balances disagree, along with the difference between
 * them.
 */
namespace OMS.Models.Shared.Customer;

public class CustomerBalanceMismatchDto
{
    public long CustomerId { get; set; }
    public string CustomerName { get; set; }
    public decimal SummaryBalance { get; set; }
    public decimal DetailBalance { get; set; }
    public decimal Difference { get; set; }
}
