/*
 * A dated batch of lead assignments. Each item pairs a lead Guid with a user id and optional
 * reminder text, and the item list starts empty.
 */
using OMS.Models.Shared.Base;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Lead
{
    public class BulkAssignLeadContract
    {
        public BulkAssignLeadContract()
        {
            this.Items = new List<BulkAssignLeadItemContract>();
        }

        public DateTime Date { get; set; }
        public IList<BulkAssignLeadItemContract> Items { get; set; }
    }

    public class BulkAssignLeadItemContract
    {
        public Guid LeadId { get; set; }
        public long UserId { get; set; }
        public string ReminderText { get; set; }
    }
}
