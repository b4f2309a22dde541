/*
 * Names a customer and credit lines for an invoice info lookup.
 */
namespace OMS.Models.Shared.CustomerCredit;

public class LoadCustomerInvoiceInfoModel
{
    public long CustomerId { get; set; }
    public IList<long> CreditItemIds { get; set; }
}
