/*
 * Bundles a bulk statement email (subject, body, optional schedule date and customer list) with
 * the CreateCustomerStatementModel that holds the statement's dates and invoice filters.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.BrandOpportunity;

namespace OMS.Models.Shared.Customer;

public class BulkSendCustomerStatementsEmailModel
{
    public string EmailSubject { get; set; }
    public string EmailBody { get; set; }
    public DateTime? ScheduleDate { get; set; }
    public IList<SendEmailCustomerModel> Customers { get; set; }
    public CreateCustomerStatementModel CreateCustomerStatementModel { get; set; }
}
