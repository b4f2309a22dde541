/*
 * The customer price screen for one quote request. It holds the customer's contact and
 * acknowledgment flags, whether the sale order can be processed, and the item rows.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class CustomerPriceModel : IdModel
    {
        public string CustomerName { get; set; }
        
        public string SaleOrderEmail { get; set; }

        public bool IsApprovedByCustomer { get; set; }

        public bool RequireCustomerAcknowledgment { get; set; }

        public bool CanProcessSaleOrder { get; set; }

        public bool AllItemsInQuoting { get; set; }

        public long? SaleOrderId { get; set; }
        
        public IList<CustomerPriceItemModel> Items { get; set; }
    }
}
