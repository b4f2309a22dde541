/*
 * Input for looking up a customer's last prices for a set of item and unit entries, optionally
 * tied to one sale order.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item;
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer
{
    public class CustomerLastPricesParam
    {
        public long? SaleOrderId { get; set; }
        public long CustomerId { get; set; }

        public IList<ItemUomParamDto> ItemInfos { get; set; }
    }
}
