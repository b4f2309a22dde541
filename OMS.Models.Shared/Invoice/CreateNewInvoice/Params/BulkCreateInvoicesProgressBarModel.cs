/*
 * Groups bulk invoice rows under one action identifier for progress tracking.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice.CreateNewInvoice.Params
{
    public class BulkCreateInvoicesProgressBarModel
    {
        public IList<BulkCreateInvoicesModel> Items { get; set; }
        public Guid ActionIdentifier { get; set; }
    }
}
