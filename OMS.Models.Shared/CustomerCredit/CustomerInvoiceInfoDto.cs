/*
 * A customer's invoice picture: the open balance, the count of open sale orders, contact phone and
 * email, and a list of open invoices.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Invoice;

namespace OMS.Models.Shared.CustomerCredit;

public class CustomerInvoiceInfoDto : BaseDto
{
    public decimal OpenBalance { get; set; }
    public int OpenSaleOrderCount { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    /// <summary>
    /// Not initialized here, so it is null unless a caller assigns it.
    /// </summary>
    public IList<OpenInvoiceInfoDto> Invoices { get; set; }
}
