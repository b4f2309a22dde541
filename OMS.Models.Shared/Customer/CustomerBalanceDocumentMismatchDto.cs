/*
 * Reports one customer document whose stored open balance differs from the live figure, with the
 * difference and a flag marking a missing transaction.
 */
namespace OMS.Models.Shared.Customer;

public class CustomerBalanceDocumentMismatchDto
{
    public long CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string DocumentType { get; set; }
    public string DocumentNumber { get; set; }
    public decimal StoredOpenBalance { get; set; }
    public decimal LiveOpenBalance { get; set; }
    public decimal Difference { get; set; }
    public bool MissingTransaction { get; set; }
}
