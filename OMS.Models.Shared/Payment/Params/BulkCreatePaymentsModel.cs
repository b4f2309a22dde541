/*
 * One row of a bulk payment import, with the customer by id or name, date, amount, payment type,
 * memo, QBId and QBSyncToken, plus a wrapper that pairs a list of rows with an action identifier
 * for progress tracking.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment.Params
{
    public class BulkCreatePaymentsModel
    {
        public long? Id { get; set; }

        public long? CustomerId { get; set; }

        public string Customer { get; set; }

        public DateTime PaymentDate { get; set; }

        public decimal? Payment { get; set; }

        public PaymentType PaymentType { get; set; }

        public string Memo { get; set; }
        public string QBId { get; set; }
        public string QBSyncToken { get; set; }
    }

    public class BulkCreatePaymentsProgressBarModel
    {
        public System.Collections.Generic.IList<BulkCreatePaymentsModel> Items { get; set; }
        public Guid ActionIdentifier { get; set; }
    }
}
