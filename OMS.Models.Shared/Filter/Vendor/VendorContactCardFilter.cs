/*
 * Name filter for vendor contact cards by vendor ids, with a nullable flag for each of four
 * document kinds and an optional email setting type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Vendor;

namespace OMS.Models.Shared.Filter.Vendor;

public class VendorContactCardFilter : NameFilter
{
    public long[] VendorIds { get; set; }
    public bool? PurchaseOrder { get; set; }
    public bool? ItemReceipt { get; set; }
    public bool? Credit { get; set; }
    public bool? Bill { get; set; }
    public VendorContactCardEmailSettingType? SettingType { get; set; }
}
