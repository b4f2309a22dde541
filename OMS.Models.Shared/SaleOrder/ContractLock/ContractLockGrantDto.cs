/*
 * Request and result shapes for locking a sale order's contract. A request carries grants, each
 * giving rights flags to a user or a role group, plus whether invoices inherit the lock and a
 * reason. The result reports success, a message, a block reason and the resulting state.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.ContractLock
{
    /// <summary>
    /// Одна запись доступа: кому, какие права.
    /// </summary>
    public class ContractLockGrantDto
    {
        public Guid Id { get; set; }
        public long SaleOrderId { get; set; }
        public long? UserId { get; set; }
        public string UserName { get; set; }
        public long? RoleGroupId { get; set; }
        public string RoleGroupName { get; set; }
        public ContractLockRights Rights { get; set; }
    }

    public class ApplyContractLockRequest
    {
        public long SaleOrderId { get; set; }
        /// <summary>
        /// Starts as an empty list, so a request built without grants holds zero grants rather than
        /// null.
        /// </summary>
        public IList<ContractLockGrantDto> Grants { get; set; } = new List<ContractLockGrantDto>();
        /// <summary>Передать положение на инвойсы (по умолчанию true).</summary>
        public bool InheritOnInvoices { get; set; } = true;
        public string Reason { get; set; }
    }

    public class ContractLockResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public ContractLockBlockReason BlockReason { get; set; }
        public ContractLockStateDto State { get; set; }
    }
}
