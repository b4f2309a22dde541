/*
 * Holds one entry of an account-lock audit trail: the action taken, its date, and optional detail,
 * reason and user name.
 */
using OMS.ViewModels.Customer.AccountLock.Enums;
using System;

namespace OMS.ViewModels.Customer.AccountLock.Models
{
    public class AccountLockAuditEntry
    {
        public AccountLockAuditActionType ActionType { get; set; }
        /// <summary>
        /// Both flags read ActionType, so at most one of them is true at a time.
        /// </summary>
        public bool IsApplied => ActionType == AccountLockAuditActionType.Applied;
        public bool IsRemoved => ActionType == AccountLockAuditActionType.Removed;
        public DateTime ActionDate { get; set; }
        public string? Detail { get; set; }
        public string? Reason { get; set; }
        public string? UserName { get; set; }
    }
}
