/*
 * Plain container of optional inputs with no behaviour: ids for the item, vendor, customer, unit,
 * order item and purchase order, two dates, a customer-flow flag and a business object type.
 */
namespace OMS.ViewModels.Item
{
    using OMS.Shared.Common.Enums;

    public class VendorPriceHistoryPanelInputParams
    {
        public long? ItemId { get; set; }

        public long? VendorId { get; set; }

        public long? CustomerId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public bool IsCustomerFlow { get; set; }

        public BusinessObjectType? BusinessObjectType { get; set; }

        public long? OrderItemId { get; set; }

        public System.DateTime? EffectiveDate { get; set; }

        public long? PurchaseOrderId { get; set; }

        public System.DateTime? PurchaseOrderDate { get; set; }
    }
}
