/*
 * Carries a request to email a brand's price-sheet files to several customers, with subject, body
 * and an optional schedule date; each customer supplies its own addresses.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.BrandOpportunity
{
    public class SendOpportunityPriceSheetModel
    {
        public long BrandId { get; set; }
        public IList<long> FileIds { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBody { get; set; }
        public DateTime? ScheduleDate { get; set; }
        public IList<SendEmailCustomerModel> Customers { get; set; }
    }
}
