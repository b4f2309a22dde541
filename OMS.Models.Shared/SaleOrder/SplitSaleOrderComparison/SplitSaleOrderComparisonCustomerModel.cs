/*
 * Extends the inherited id and name with a customer PO number, an optional company size and a
 * nested short customer record.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;

namespace OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;

public class SplitSaleOrderComparisonCustomerModel : NameDto
{
    public string CustomerPoNumber { get; set; }
    public CompanySize? CompanySize { get; set; }
    public CustomerShortDto CustomerDto { get; set; }
}
