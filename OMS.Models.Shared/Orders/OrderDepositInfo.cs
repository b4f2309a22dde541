using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Orders
{
    /// <summary>
    /// Deposit state for one order. The deposit fields stay null when no deposit applies.
    /// </summary>
    public class OrderDepositInfo
    {
        /// <summary>
        /// Order id
        /// </summary>
        public long? OrderId { get; set; }

        /// <summary>
        /// Order type
        /// </summary>
        public BusinessObjectType OrderType { get; set; }

        /// <summary>
        /// Order number
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        /// Deposit percent
        /// </summary>
        public decimal? DepositPercent { get; set; }

        /// <summary>
        /// Deposit amount
        /// </summary>
        public decimal? DepositAmount { get; set; }

        /// <summary>
        /// Deposit paid amount
        /// </summary>
        public decimal? DepositPaidAmount { get; set; }

        /// <summary>
        /// Last deposit date
        /// </summary>
        public DateTime? LastDepositDate { get; set; }

        /// <summary>
        /// Order total amount
        /// </summary>
        public decimal OrderTotal { get; set; }
        
        /// <summary>
        /// Override to string
        /// </summary>
        public override string ToString()
        {
            // May return null when OrderNumber is not set.
            return OrderNumber;
        }
    }
}
