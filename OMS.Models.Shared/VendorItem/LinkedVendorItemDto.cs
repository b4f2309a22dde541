/*
 * One vendor linked to an item: vendor and item ids, vendor SKU, vendor cost with its update date,
 * and group type. It also has optional item cost and discount, and flags for default vendor,
 * unassign requests and skipping automatic cost updates.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Vendor;

namespace OMS.Models.Shared.VendorItem;

public class LinkedVendorItemDto : IdModel
{
    public string VendorName { get; set; }

    public long VendorId { get; set; }

    public string ManufacturingSku { get; set; }

    public long ItemId { get; set; }

    public decimal ItemVendorCost { get; set; }
    public DateTime? ItemVendorCostUpdateDate { get; set; }

    public bool RequestedToBeUnassigned { get; set; }

    public VendorItemGroupType GroupType { get; set; }

    public decimal? ItemCost { get; set; }
    public decimal? Discount { get; set; }
    public bool DontUpdateCostAutomatically { get; set; }
    public bool IsDefault { get; set; }
}
