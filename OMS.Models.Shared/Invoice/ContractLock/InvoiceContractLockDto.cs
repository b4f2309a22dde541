/*
 * Describes the contract lock on one invoice: lock and freeze flags, locked and current totals
 * with their difference, the caller's rights, and the sale orders whose locks feed into it.
 * Sources starts as an empty list, and Difference is stored, not computed from the totals here.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice.ContractLock
{
    public class InvoiceContractLockStateDto
    {
        public long InvoiceId { get; set; }

        public bool IsLocked { get; set; }

        public bool IsFrozen { get; set; }

        public decimal LockedTotal { get; set; }

        public decimal CurrentTotal { get; set; }

        public decimal Difference { get; set; }

        public ContractLockRights Rights { get; set; }

        public IList<InvoiceContractLockSourceDto> Sources { get; set; } = new List<InvoiceContractLockSourceDto>();
    }

    /// <summary>
    /// One sale order behind an invoice lock, with its locked total, optional lock id, reason,
    /// applier and time.
    /// </summary>
    public class InvoiceContractLockSourceDto
    {
        public long SaleOrderId { get; set; }

        public string SaleOrderNumber { get; set; }

        public decimal SourceOrderLockedTotal { get; set; }

        public Guid? SourceContractLockId { get; set; }

        public string Reason { get; set; }

        public string AppliedByUserName { get; set; }

        public DateTime? LockedOn { get; set; }
    }
}
