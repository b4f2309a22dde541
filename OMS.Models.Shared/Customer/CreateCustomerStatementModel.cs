/*
 * Describes a customer statement request. The statement date and the period's from and to bounds
 * each come as a nullable date paired with a nullable integer offset. It also carries the customer
 * ids, an open-only flag, flags for proforma and in-review invoices, and an optional list of
 * invoice ids.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer;

public class CreateCustomerStatementModel
{
    public DateTime? StatementDate { get; set; }
    public int? StatementDateOffSet { get; set; }

    public DateTime? StatementPeriodFrom { get; set; }
    public int? StatementPeriodFromOffSet { get; set; }

    public DateTime? StatementPeriodTo { get; set; }
    public int? StatementPeriodToOffSet { get; set; }
    public IList<long> CustomerIds { get; set; }
    public bool OnlyOpen { get; set; }
    public bool IncludeProformaInvoices { get; set; }
    public bool IncludeInReviewInvoices { get; set; }
    public IList<long> InvoiceIds { get; set; }
}
