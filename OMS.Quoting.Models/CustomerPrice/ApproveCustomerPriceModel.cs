/*
 * Request to approve customer rates for one tender order and sale order, with one rate per quote
 * request item.
 */
using System.Collections.Generic;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class ApproveCustomerPriceModel
    {
        public long TenderOrderId { get; set; }

        public long SaleOrderId { get; set; }

        public IList<ApproveCustomerPriceContract> Items { get; set; }
    }

    public class ApproveCustomerPriceContract
    {
        public long QuoteRequestItemId { get; set; }

        /// <summary>
        /// Nullable, so an item can be approved without a linked sale order line.
        /// </summary>
        public long? SaleOrderItemId { get; set; }

        public decimal CustomerRate { get; set; }
    }
}
