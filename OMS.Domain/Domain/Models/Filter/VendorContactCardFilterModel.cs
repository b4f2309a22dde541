/*
 * Filters vendor contact cards by vendor ids and name. Its nullable document flags and setting
 * type let a caller leave a criterion unset, which is different from false.
 */
using System.Collections.Generic;

using OMS.Shared.Common.Enums.Vendor;


namespace OMS.Domain.Models.Filter
{
    public class VendorContactCardFilterModel
    {
        public IList<long> VendorIds { get; set; }

        public string Name { get; set; }

        public bool? PurchaseOrder { get; set; }

        public bool? ItemReceipt { get; set; }

        public bool? Credit { get; set; }

        public bool? Bill { get; set; }

        public VendorContactCardEmailSettingType? SettingType { get; set; }
    }
}
