/*
 * Request to place a lock with the given flags and scope on an origin customer.
 * SelectedCustomerIds starts as an empty list, not null.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    public class ApplyAccountLockRequest
    {
        public long OriginCustomerId { get; set; }

        public AccountLockFlags LockType { get; set; }

        public AccountLockScopeType ScopeType { get; set; }

        public string Reason { get; set; }

        public IList<long> SelectedCustomerIds { get; set; } = new List<long>();
    }
}
