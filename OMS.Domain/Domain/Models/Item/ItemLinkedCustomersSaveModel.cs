/*
 * Save payload that pairs item ids to unassign with the linked-customer rows to store.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Item;

namespace OMS.Domain.Models.Item
{
    public class ItemLinkedCustomersSaveModel
    {
        public IList<long> UnassignedItemIds { get; set; }

        public IList<ItemLinkedCustomerDto> Items { get; set; }
    }
}
