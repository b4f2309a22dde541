/*
 * One customer account reached by a lock: its name, leaf label and hierarchy path, whether it was
 * picked directly or is the origin, and who removed it from the lock, when and why.
 */
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    public class AffectedAccountDto
    {
        public long CustomerId { get; set; }

        public string CustomerName { get; set; }

        public string DisplayLeafName { get; set; }

        public string HierarchyPath { get; set; }

        public bool IsDirectlySelected { get; set; }

        public bool IsOrigin { get; set; }

        public string RemovedByUserName { get; set; }

        public DateTime? RemovedAt { get; set; }

        public string RemovedReason { get; set; }
    }
}
