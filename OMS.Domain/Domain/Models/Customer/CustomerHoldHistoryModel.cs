/*
 * Records one change to a customer's hold state: who made it, when, why, and whether the customer
 * ended up on hold. ToString shows the reason.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Customer
{
    public class CustomerHoldHistoryModel : IdModel
    {
        public long CustomerId { get; set; }
        public long? UserId { get; set; }
        public string UserName { get; set; }
        public string Reason { get; set; }
        public DateTime CreateDate { get; set; }
        public bool IsOnHold { get; set; }
        public string OnHoldState { get; set; }

        public override string ToString() => Reason;
    }
}
