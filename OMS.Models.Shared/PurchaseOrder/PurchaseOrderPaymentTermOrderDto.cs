/*
 * Extends the base payment-term order with SLTs and a BillStatus cast from the inherited Status,
 * null when Status is null.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Shared.Common.Enums.Bill;

namespace OMS.Models.Shared.PurchaseOrder
{
    public class PurchaseOrderPaymentTermOrderDto : OrderPaymentTermOrderDto
    {
        public BillType? BillStatus => Status.HasValue ? (BillType)Status.Value : null;

        /// <summary>
        /// Hides the base OrderItems via new; code typed as the base class reads the base list
        /// instead.
        /// </summary>
        public new IList<OrderPaymentTermOrderItemDto> OrderItems { get; set; }

        public IList<NameDto> SLTs { get; set; }
    }
}
