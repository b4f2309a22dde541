/*
 * Links one account transaction to a customer, vendor or warehouse and a source account, with an
 * optional amount.
 */
namespace OMS.Models.Shared.ChartOfAccount;

public class AccountTransactionCustomerDto
{
    public long AccountTransactionId { get; set; }

    public long? CustomerId { get; set; }

    public long? VendorId { get; set; }

    public long? WarehouseId { get; set; }

    public long? FromChartOfAccountId { get; set; }

    public decimal? Amount { get; set; }
}
