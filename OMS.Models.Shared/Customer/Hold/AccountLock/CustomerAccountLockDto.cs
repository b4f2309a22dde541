using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    /// <summary>
    /// Full lock view for one customer: the locks in force now plus past ones.
    /// </summary>
    public class CustomerAccountLockDto
    {
        public long CustomerId { get; set; }

        public string CustomerName { get; set; }

        /// <summary>
        /// Lock state that applies to the customer.
        /// </summary>
        public bool IsLocked { get; set; }

        public IList<AccountLockRecordDto> ActiveLocks { get; set; } = new List<AccountLockRecordDto>();

        public IList<AccountLockRecordDto> History { get; set; } = new List<AccountLockRecordDto>();

        // Display label and ancestral chain of the customer (as on AccountLockRecordDto for the origin).
        public string CustomerDisplayLeafName { get; set; }

        public string CustomerHierarchyPath { get; set; }

        /// <summary>
        /// The lock in force shown for the customer: the first active one, or null when none.
        /// </summary>
        public AccountLockRecordDto Lock => ActiveLocks?.FirstOrDefault();
    }
}
