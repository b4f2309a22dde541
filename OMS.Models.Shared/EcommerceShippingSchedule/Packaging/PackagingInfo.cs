/*
 * Total weight with a list of per-item packaging lines, which may be null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.EcommerceShippingSchedule.Packaging
{
    public class PackagingInfo
    {
        public decimal TotalWeight { get; set; }
        public IList<ItemPackagingInfo> Packages { get; set; }
    }
}
