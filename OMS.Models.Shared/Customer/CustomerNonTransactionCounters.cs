/*
 * Holds a customer's task, project and communication totals, plus a filter naming the customer and
 * the task statuses to count.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.Customer
{
    public class CustomerNonTransactionCounters
    {
        public long TaskCount { get; set; }
        public long ProjectCount { get; set; }
        public long CommunicationsCount { get; set; }
    }

    public class CustomerNonTransactionCountersFilter
    {
        public long CustomerId { get; set; }

        public IList<UserTaskStatus> TaskStatuses { get; set; }
    }
}
