using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.OrderPaymentTerm
{
    /// <summary>
    /// Order payment term order
    /// </summary>
    public class OrderPaymentTermOrderDto
    {
        /// <summary>
        /// Order Id
        /// </summary>
        public long OrderId { get; set; }
        
        /// <summary>
        /// Order type
        /// </summary>
        public BusinessObjectType OrderType { get; set; }
        
        /// <summary>
        /// Order date
        /// </summary>
        public DateTime? OrderDate { get; set; }
        
        /// <summary>
        /// Order number
        /// </summary>
        public string OrderNumber { get; set; }
        
        /// <summary>
        /// Order total
        /// </summary>
        public decimal OrderTotal { get; set; }
        
        /// <summary>
        /// Status
        /// </summary>
        public int? Status { get; set; }

        /// <summary>
        /// Deposit percent 
        /// </summary>
        public decimal? DepositPaymentTermPercent { get; set; }

        /// <summary>
        /// Deposit amount 
        /// </summary>
        public decimal? DepositAmount { get; set; }

        /// <summary>
        /// Deposit paid amount 
        /// </summary>
        public decimal DepositPaidAmount { get; set; }

        /// <summary>
        /// Deposit amount due 
        /// </summary>
        public decimal? DepositAmountDue => DepositAmount - DepositPaidAmount;

        /// <summary>
        /// Shipping amount 
        /// </summary>
        public decimal ShippingAmount { get; set; }

        /// <summary>
        /// Shipping paid amount 
        /// </summary>
        public decimal ShippingPaidAmount { get; set; }

        /// <summary>
        /// Shipping amount due (shipping amount - shipping paid amount)
        /// </summary>
        public decimal ShippingAmountDue => ShippingAmount - ShippingPaidAmount;

        /// <summary>
        /// Total amount due (DepositAmountDue + ShippingAmountDue)
        /// </summary>
        public decimal TotalAmountDue => DepositAmountDue.GetValueOrDefault() + ShippingAmountDue;
        
        /// <summary>
        /// Order Items JSON for deposit modal
        /// </summary>
        public string OrderItemsJSON { get; set; }
        
        /// <summary>
        /// To string
        /// </summary>
        public override string ToString()
        {
            // May return null when OrderNumber is not set.
            return OrderNumber;
        }
    }
}
