/*
 * Vendor-side fields shared by linked item rows: vendor id and name, vendor item group, the
 * unassign-request flag and the manufacturing SKU.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.VendorItems;

public class LinkedItemVendorModelBase : IdModel
{
    /// <summary>
    /// Id of vendor
    /// </summary>
    public long VendorId { get; set; }

    public string VendorName { get; set; }

    public long? VendorItemGroupId { get; set; }

    public bool RequestedToBeUnassigned { get; set; }

    public string ManufacturingSku { get; set; }
}
