using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.ContractLock
{
    /// <summary>
    /// Contract-lock state of one sale order and the current user's rights on it.
    /// </summary>
    public class ContractLockStateDto
    {
        public bool IsLocked { get; set; }

        public bool CanEnable { get; set; }

        public bool CanViewDetails { get; set; }

        public decimal LockedTotal { get; set; }

        public ContractLockRights Rights { get; set; }

        /// <summary>
        /// Null when the order carries no lock record.
        /// </summary>
        public ContractLockDto Lock { get; set; }
    }

    /// <summary>
    /// The lock record: who applied it, when and why.
    /// </summary>
    public class ContractLockDto
    {
        public string Reason { get; set; }

        public string AppliedByUserName { get; set; }

        public DateTime? LockedOn { get; set; }
    }
}
