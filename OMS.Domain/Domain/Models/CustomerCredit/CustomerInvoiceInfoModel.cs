/*
 * Summary of a customer's invoicing: open balance, open sale order count, phone, email, unpaid
 * invoice amount, total credit and the list of open invoices.
 */
using System.Collections.Generic;

using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.CustomerCredit
{
    public class CustomerInvoiceInfoModel : IdModel
    {
        public decimal OpenBalance { get; set; }
        public int OpenSaleOrderCount { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public decimal InvoiceUnpaidAmount { get; set; }
        public decimal TotalCredit { get; set; }

        public IList<OpenInvoiceInfoModel> Invoices { get; set; }
    }
}
