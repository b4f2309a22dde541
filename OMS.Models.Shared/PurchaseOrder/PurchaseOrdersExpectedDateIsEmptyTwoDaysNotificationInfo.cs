/*
 * Holds, beside the inherited id, a number, creator id, processed date and sales rep email for one
 * notification entry.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder
{
    public class PurchaseOrdersExpectedDateIsEmptyTwoDaysNotificationInfo : IdModel
    {
        public string Number { get; set; }

        public long CreatedBy { get; set; }

        public DateTime ProcessedDate { get; set; }

        public string SalesRepEmail { get; set; }
    }
}
