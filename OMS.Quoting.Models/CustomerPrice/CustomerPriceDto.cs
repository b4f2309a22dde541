/*
 * Customer price view with customer name, order email, approval and processing flags, an optional
 * sale order and its items.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class CustomerPriceDto : BaseDto
    {
        public string CustomerName { get; set; }

        public string SaleOrderEmail { get; set; }

        public bool IsApprovedByCustomer { get; set; }

        public bool RequireCustomerAcknowledgment { get; set; }

        public bool CanProcessSaleOrder { get; set; }

        public bool AllItemsInQuoting { get; set; }

        public long? SaleOrderId { get; set; }

        /// <summary>
        /// Not initialised here, so it is null until assigned.
        /// </summary>
        public IList<CustomerPriceItemDto> Items { get; set; }
    }
}
