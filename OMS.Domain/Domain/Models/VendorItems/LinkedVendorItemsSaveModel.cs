/*
 * Save input for one vendor's item links: the vendor, a discount, ids to unassign, and items.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.VendorItems;

public class LinkedVendorItemsSaveModel
{
    public long? VendorId { get; set; }

    public decimal? Discount { get; set; }

    public IList<long> UnassignedItemIds { get; set; }

    public IList<LinkedItemVendorModel> Items { get; set; }
}
