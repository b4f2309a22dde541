/*
 * Describes one bulk payment-link email: a shared subject and body, an optional schedule date, the
 * target customers, the web portal link, and two flags that choose whether proforma and in-review
 * invoices are included.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.BrandOpportunity;

namespace OMS.Models.Shared.Customer;

public class BulkSendCustomerPaymentLinkModel
{
    public string EmailSubject { get; set; }
    public string EmailBody { get; set; }
    public DateTime? ScheduleDate { get; set; }
    public IList<SendEmailCustomerModel> Customers { get; set; }
    public string WebPortalLink { get; set; }
    public bool IncludeProformaInvoices { get; set; }
    public bool IncludeInReviewInvoices { get; set; }
}
