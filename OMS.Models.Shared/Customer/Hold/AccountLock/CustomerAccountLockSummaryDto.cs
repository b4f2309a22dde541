/*
 * Compact lock state for one customer: whether it is locked, the lock flags and label, whether the
 * lock is inherited, the origin's name and the reason.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    public class CustomerAccountLockSummaryDto
    {
        public long CustomerId { get; set; }

        public bool IsLocked { get; set; }

        public AccountLockFlags LockType { get; set; }

        public string LockTypeLabel { get; set; }

        public bool IsInherited { get; set; }

        public string OriginName { get; set; }

        public string Reason { get; set; }
    }
}
