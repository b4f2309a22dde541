/*
 * Groups purchase order and vendor quote info, plus a Skip flag; both lists start empty.
 */
using System.Collections.Generic;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class CommonQuoteRequestInfoModel
    {
        /// <summary>
        /// Starts with empty lists so callers can add entries at once without a null check; the
        /// setters can still replace them with null.
        /// </summary>
        public CommonQuoteRequestInfoModel()
        {
            PurchaseOrderInfos = new List<PurchaseOrderInfoModel>();
            VendorQuoteInfos = new List<VendorQuoteOrderInfoModel>();
        }

        public List<PurchaseOrderInfoModel> PurchaseOrderInfos { get; set; }
        public List<VendorQuoteOrderInfoModel> VendorQuoteInfos { get; set; }
        public bool Skip { get; set; }
    }
}
