/*
 * Holds a required customer id plus two optional filter ids, FilterCustomerId and FilterRootId.
 */
namespace OMS.Models.Shared.Invoice;

public class PastDueCustomerFilter
{
    public long CustomerId { get; set; }
    public long? FilterCustomerId { get; set; }
    public long? FilterRootId { get; set; }
}
