/*
 * Asks for the rate margins of one vendor across the listed sale order item ids.
 */
using System.Collections.Generic;


namespace OMS.Models.Shared.Vendor;

public class LoadVendorRateMarginsModel
{
    public long VendorId { get; set; }
    public IList<long?> SaleOrderItemIds { get; set; }
}
