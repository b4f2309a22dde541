/*
 * Purchase order request report filter narrowing by an optional vendor id and an optional request
 * type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.Filter.Reports.PurchaseOrder
{
    public class PORequestReportFilter : BaseReportFilter
    {
        public long? VendorId { get; set; }
        public PurchaseOrderRequestType? RequestType { get; set; }
    }
}
