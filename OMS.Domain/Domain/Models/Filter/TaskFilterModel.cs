using System;
using System.Collections.Generic;

using OMS.Models.Shared.Base.Filter;


namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Class to store Search criteria for task
    /// </summary>
    public class TaskFilterModel : BaseFilter
    {
        /// <summary>
        /// Optional task bucket; null leaves it out of the criteria.
        /// </summary>
        public int? Bucket { get; set; }


        /// <summary>
        /// Gets or sets the status
        /// </summary>
        /// <value>
        /// status
        /// </value>
        public IList<int> Statuses { get; set; }


        /// <summary>
        /// Gets or sets the task name
        /// </summary>
        /// <value>
        /// task name
        /// </value>
        public string Name { get; set; }


        /// <summary>
        /// Gets or sets the dueDate
        /// </summary>
        /// <value>
        /// dueDate
        /// </value>
        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Optional assignee; null leaves it out of the criteria.
        /// </summary>
        public long? AssignedUserId { get; set; }

        /// <summary>
        /// Gets or sets the sale order id
        /// </summary>
        /// <value>
        /// sale order Id
        /// </value>
        public long? SaleOrderId { get; set; }

        /// <summary>
        /// Sale order's barcode.
        /// </summary>
        public string SaleOrderBarcode { get; set; }

        /// <summary>
        /// Gets or sets the ticket Id
        /// </summary>
        /// <value>
        /// ticket Id
        /// </value>
        public long? TicketId { get; set; }
    }
}
