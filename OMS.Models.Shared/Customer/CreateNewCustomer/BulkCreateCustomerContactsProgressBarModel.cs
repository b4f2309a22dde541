/*
 * Pairs contact rows read from an Excel import with a Guid that identifies the bulk create action
 * for progress reporting.
 */
using OMS.Models.Shared.ExcelModels;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer.CreateNewCustomer
{
    public class BulkCreateCustomerContactsProgressBarModel
    {
        public IList<CustomerContactsExcelInfo> Items { get; set; }
        public Guid ActionIdentifier { get; set; }
    }
}
