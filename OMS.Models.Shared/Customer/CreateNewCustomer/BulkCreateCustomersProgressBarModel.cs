/*
 * Pairs customer rows read from an Excel import with a Guid that identifies the bulk create action
 * for progress.
 */
using OMS.Models.Shared.ExcelModels;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer.CreateNewCustomer
{
    public class BulkCreateCustomersProgressBarModel
    {
        public IList<CustomerExcelInfo> Items { get; set; }
        public Guid ActionIdentifier { get; set; }
    }
}
