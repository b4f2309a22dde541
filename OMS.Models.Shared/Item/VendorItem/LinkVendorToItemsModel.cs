/*
 * Request to link a nullable vendor to items with an optional discount, and to unassign the items
 * listed by id.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OMS.Models.Shared.Item.VendorItem
{
    public class LinkVendorToItemsModel
    {
        public long? VendorId { get; set; }
        /// <summary>
        /// Newtonsoft ignores this flag, so it is false after deserialization until code sets it.
        /// </summary>
        [JsonIgnore]
        public bool CanUpdateItemVendorCost { get; set; }
        public decimal? Discount { get; set; }
        public IList<long> UnassignedItemIds { get; set; }
        public IList<LinkedItemVendorModel> Items { get; set; }
    }
}
