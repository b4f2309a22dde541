/*
 * One entry in a customer's hold history: the acting user, whose id may be null, the reason, the
 * on-hold state and the creation time.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Customer.Hold
{
    public class CustomerHoldHistoryDto : BaseDto
    {
        public long CustomerId { get; set; }
        public long? UserId { get; set; }
        public string UserName { get; set; }
        public string Reason { get; set; }
        public bool IsOnHold { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
