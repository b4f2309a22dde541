/*
 * Request to create vendor items from Excel rows for one vendor; the alias pins VendorItemInfo to
 * the type in this namespace.
 */
using System.Collections.Generic;
using VendorItemInfo = OMS.Models.Shared.ExcelModels.VendorItem.VendorItemInfo;

namespace OMS.Models.Shared.ExcelModels.VendorItem
{
    public class CreateNewVendorItemsModel
    {
        public IList<VendorItemInfo> Info { get; set; }
        public long VendorId { get; set; }
    }
}
