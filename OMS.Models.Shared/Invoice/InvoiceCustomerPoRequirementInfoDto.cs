/*
 * Pairs an invoice's id and creation date with its optional sale order's id, creation date and
 * integer status.
 */
using System;

namespace OMS.Models.Shared.Invoice;

public class InvoiceCustomerPoRequirementInfoDto
{
    public long InvoiceId { get; set; }
    public DateTime InvoiceCreateDate { get; set; }

    public long? SaleOrderId { get; set; }
    public DateTime? SaleOrderCreateDate { get; set; }
    public int? SaleOrderStatus { get; set; }
}
