/*
 * Plain data holder pairing display text with an optional business object source type and an
 * optional purchase order request type.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.ViewModels.PurchaseOrder.RequestsList
{
    public class SourceTypeFilterOption
    {
        public string Display { get; set; }
        public BusinessObjectType? SourceType { get; set; }

        public PurchaseOrderRequestType? RequestType { get; set; }
    }
}
