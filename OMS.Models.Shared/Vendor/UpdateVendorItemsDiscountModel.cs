/*
 * Applies one discount value to the listed items of a single vendor.
 */
using System.Collections.Generic;


namespace OMS.Models.Shared.Vendor;

public class UpdateVendorItemsDiscountModel
{
    public long VendorId { get; set; }
    public decimal Discount { get; set; }
    public IList<long> ItemIds { get; set; }
}
