/*
 * One account lock as shown to users: the origin customer, flags and scope with labels, reason,
 * active state, who applied or removed it and when, and the accounts it covers or excludes.
 * IsLocked uses HasFlag, so it is true only when every bit of the requested flag is set in
 * LockType.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    public class AccountLockRecordDto
    {
        public Guid AccountLockId { get; set; }

        public long OriginCustomerId { get; set; }

        public string OriginCustomerName { get; set; }

        // Display label of the origin customer.
        public string OriginDisplayLeafName { get; set; }

        // Ancestral chain of the origin customer.
        public string OriginHierarchyPath { get; set; }

        public AccountLockFlags LockType { get; set; }

        public string LockTypeLabel { get; set; }

        public AccountLockScopeType ScopeType { get; set; }

        public string ScopeLabel { get; set; }

        public string Reason { get; set; }

        public bool IsActive { get; set; }

        public long? AppliedByUserId { get; set; }

        public string AppliedByUserName { get; set; }

        public DateTime AppliedAt { get; set; }

        public long? RemovedByUserId { get; set; }

        public string RemovedByUserName { get; set; }

        public DateTime? RemovedAt { get; set; }

        public string RemovedReason { get; set; }

        /// <summary>
        /// Both account lists start empty, so they can be enumerated without a null check unless a
        /// caller assigns null.
        /// </summary>
        public IList<AffectedAccountDto> AffectedAccounts { get; set; } = new List<AffectedAccountDto>();

        public IList<AffectedAccountDto> ExcludedAccounts { get; set; } = new List<AffectedAccountDto>();

        /// <summary>
        /// Whether this lock covers the given lock type.
        /// </summary>
        public bool IsLocked(AccountLockFlags flag) => LockType.HasFlag(flag);
    }
}
