/*
 * One list row for an item sold to a customer, with its description, sold quantity and the orders
 * it came from.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.Customer
{
    public class CustomerLastSoldModel : IBaseListItemModel
    {
        public string Area { get; set; }
        public SellingItemModel Item { get; set; }
        public string Description { get; set; }
        public decimal SoldQty { get; set; }
        public IList<CustomerLastSoldOrderModel> Orders { get; set; }

        /// <summary>
        /// Nullable and declared here, since this class has no base model.
        /// </summary>
        public long? Id { get; set; }
    }
}
