/*
 * Message carrying optional purchase order list filters: a tab, a bucket, sale and purchase order
 * numbers, and a vendor name.
 */
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.ViewModels.Core.Navigation.Messages
{
    public class FilterPoMessage
    {
        public PurchaseOrderListTab? Tab { get; set; }
        public PurchaseOrderBucket? Bucket { get; set; }
        public string SaleOrderNumber { get; set; }
        public string PurchaseOrderNumber { get; set; }
        public string VendorName { get; set; }
    }
}
