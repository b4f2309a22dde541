/*
 * One line of a return. It holds the product, quantity, amount, tax, shipping and commission
 * figures, and reason, disposition and status codes.
 */
using System;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Base
{
    public interface IEcpReturnOrderItemDto
    {
        public long? Id { get; set; }
        /// <summary>
        /// Required, unlike the nullable Id, so each line always holds a return id value.
        /// </summary>
        public long ReturnId { get; set; }
        public long? ProductId { get; set; }
        public DateTime? ReturnDate { get; set; }
        public decimal Qty { get; set; }
        public decimal Amount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal ShippingAmount { get; set; }
        public decimal CommissionAmount { get; set; }
        public decimal CommissionFeeAmount { get; set; }
        public decimal ShippingCost { get; set; }
        public decimal ShippingCharge { get; set; }
        public decimal Commission { get; set; }
        /// <summary>
        /// Reason, Disposition and Status are plain ints, so any enum used for them must be cast to
        /// store it.
        /// </summary>
        public int Reason { get; set; }
        public int Disposition { get; set; }
        public int Status { get; set; }
        public string CustomerComments { get; set; }
        public string ReturnDetails { get; set; }
    }
}
