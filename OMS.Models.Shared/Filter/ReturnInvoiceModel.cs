/*
 * Adds a list of item ids to the id model for a return invoice.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter
{
    public class ReturnInvoiceModel : IdModel
    {
        public IList<long> ItemIds { get; set; }
    }
}
