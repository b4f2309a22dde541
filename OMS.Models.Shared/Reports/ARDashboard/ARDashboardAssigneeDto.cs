/*
 * Carries the account assignee and global default assignee for one customer. It also holds the
 * MineViaActivity flag and an AR inbox work date.
 */
using System;

namespace OMS.Models.Shared.Reports.ARDashboard {
    public class ARDashboardAssigneeDto {
        public long CustomerId { get; set; }

        public long? AccountAssigneeUserId { get; set; }

        public long? GlobalDefaultAssigneeUserId { get; set; }

        public bool MineViaActivity { get; set; }

        public DateTime? ArInboxWorkDate { get; set; }
    }
}
