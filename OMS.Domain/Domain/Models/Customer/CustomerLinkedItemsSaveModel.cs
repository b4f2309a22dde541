/*
 * Carries ids and a filter for items to unassign, plus the linked items to save.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Filter.Customer;

namespace OMS.Domain.Models.Customer
{
    public class CustomerLinkedItemsSaveModel
    {
        public IList<long> UnassignedItemIds { get; set; }

        public CustomerLinkedItemsFilter UnassignItemsFilter { get; set; }

        public IList<CustomerLinkedItemModel> Items { get; set; }
    }
}
