using System;
using System.Collections.Generic;

using OMS.Models.Shared.Base.Filter;


namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Class to store Search criteria for ticket
    /// </summary>
    public class TicketFilterModel : BaseFilter
    {
        /// <summary>
        /// Gets or sets the status
        /// </summary>
        /// <value>
        /// status
        /// </value>
        public IList<int> Statuses { get; set; }


        /// <summary>
        /// Gets or sets the ticket name
        /// </summary>
        /// <value>
        /// ticket name
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the ticket type
        /// </summary>
        /// <value>
        /// ticket type
        /// </value>
        public int? Type { get; set; }

        /// <summary>
        /// Gets or sets the dueDate
        /// </summary>
        /// <value>
        /// dueDate
        /// </value>
        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Gets or sets the createDate
        /// </summary>
        /// <value>
        /// createDate
        /// </value>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Gets or sets the ViewAll
        /// </summary>
        public bool ViewAll { get; set; }

        /// <summary>
        /// Gets or sets the assigned user Id
        /// </summary>
        /// <value>
        /// assigned user Id
        /// </value>
        public long? AssignedUserId { get; set; }

        /// <summary>
        /// Gets or sets the sale order Number
        /// </summary>
        /// <value>
        /// Sale order Number
        /// </value>
        public string SaleOrderNumber { get; set; }
    }
}
