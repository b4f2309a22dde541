using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    /// <summary>
    /// Request to lift a lock.
    /// </summary>
    public class RemoveAccountLockRequest
    {
        public Guid AccountLockId { get; set; }

        /// <summary>
        /// The customer acted on; also the one excluded when ExcludeOnlyThisCustomer is set.
        /// </summary>
        public long CustomerId { get; set; }

        public string Reason { get; set; }

        // Remove the lock only for this customer (exclude just it) instead of the whole group.
        public bool ExcludeOnlyThisCustomer { get; set; }
    }
}
