/*
 * Identifies a quote related to a sale order item by its id, together with the vendor name and the
 * quote status.
 */
using OMS.Models.Shared.Base;
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models.SaleOrder
{
    public class SaleOrderItemRealtedQuoteInfoModel : IdModel
    {
        #region Properties

        public string VendorName { get; set; }

        public VendorQuoteStatus Status { get; set; }

        #endregion
    }
}
