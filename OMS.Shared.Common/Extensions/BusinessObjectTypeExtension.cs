/*
 * Sorts BusinessObjectType values into three groups with extension methods: line-level item types,
 * customer-flow headers and vendor-flow headers. Each method is a stateless membership test over a
 * fixed set of enum values, and any value outside that set returns false. None of the listed
 * values appears in more than one set.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Extensions
{
    public static class BusinessObjectTypeExtension
    {
        /// <summary>
        /// Line-level types, including BillExpense and RestockingFeeItem. A new item type returns
        /// false here until it is listed.
        /// </summary>
        public static bool IsOrderItem(this BusinessObjectType type)
        {
            // Header types such as Invoice or Bill fall through to false here, so no listed value
            // passes both this test and a flow check below.
            return type is BusinessObjectType.InvoiceItem
                or BusinessObjectType.BillItem
                or BusinessObjectType.BillExpense
                or BusinessObjectType.SaleOrderItem
                or BusinessObjectType.PurchaseOrderItem
                or BusinessObjectType.CustomerCreditItem
                or BusinessObjectType.ItemReceiptItem
                or BusinessObjectType.VendorCreditItem
                or BusinessObjectType.ShipOrderItem
                or BusinessObjectType.VendorQuoteItem
                or BusinessObjectType.TenderOrderItem
                or BusinessObjectType.ItemShippingOrderItem
                or BusinessObjectType.RestockingFeeItem
                or BusinessObjectType.ContainerLoadOrderItem
                or BusinessObjectType.PickOrderItem
                or BusinessObjectType.InventoryCountOrderItem
                or BusinessObjectType.TransferOrderItem;
        }

        /// <summary>
        /// Only these four header types are customer flow. Their item types return false.
        /// </summary>
        public static bool IsCustomerFlow(this BusinessObjectType type)
        {
            // Any other value reaches the discard arm and gives false, including an integer cast
            // to the enum that names no member.
            return type switch
            {
                BusinessObjectType.SaleOrder => true,
                BusinessObjectType.Invoice => true,
                BusinessObjectType.CustomerCredit => true,
                BusinessObjectType.ShipOrder => true,
                _ => false,
            };
        }

        /// <summary>
        /// Only these three header types count as vendor flow; their item types, such as BillItem,
        /// return false.
        /// </summary>
        public static bool IsVendorFlow(this BusinessObjectType type)
        {
            return type is BusinessObjectType.Bill or BusinessObjectType.VendorCredit or BusinessObjectType.ItemReceipt;
        }
    }
}
