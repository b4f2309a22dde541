using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder.List
{
    /// <summary>
    /// Response with information about Transfer Orders count by statuses
    /// </summary>
    public class TransferOrderListCounterDto
    {
        /// <summary>
        /// Count of 'Request' status orders
        /// </summary>
        public int Requests { get; set; }

        /// <summary>
        /// Count of 'Draft' status orders
        /// </summary>
        public int Draft { get; set; }

        /// <summary>
        /// Count of 'In Process' status orders
        /// </summary>
        public int InProcess { get; set; }

        /// <summary>
        /// Count of 'In Transit' status orders
        /// </summary>
        public int InTransit { get; set; }

        /// <summary>
        /// Count of 'Partially In Transit' status orders
        /// </summary>
        public int PartiallyInTransit { get; set; }

        /// <summary>
        /// Count of 'Received' status orders
        /// </summary>
        public int Received { get; set; }

        /// <summary>
        /// Count of 'Closed' status orders
        /// </summary>
        public int Closed { get; set; }
    }
}
