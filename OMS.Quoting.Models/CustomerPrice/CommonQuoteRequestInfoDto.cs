/*
 * Pairs purchase order info and vendor quote info lists for a quote request.
 */
using System.Collections.Generic;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class CommonQuoteRequestInfoDto
    {
        public IList<PurchaseOrderInfoDto> PurchaseOrderInfos { get; set; }

        public IList<VendorQuoteOrderInfoDto> VendorQuoteInfoDto { get; set; }
    }
}
