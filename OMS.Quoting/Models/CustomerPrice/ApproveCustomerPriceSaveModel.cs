/*
 * The customer price approval sent for saving: a quote request and sale order with one rate per
 * item.
 */
using System.Collections.Generic;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class ApproveCustomerPriceSaveModel
    {
        public long QuoteRequestId { get; set; }

        public long SaleOrderId { get; set; }

        public IList<ApproveCustomerPriceItemSaveModel> Items { get; set; }
    }
}
