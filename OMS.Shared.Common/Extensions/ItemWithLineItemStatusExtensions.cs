/*
 * Fills in a line item's display status text and color from its numeric line status. The item's
 * business object type chooses which status enum the number belongs to. The number is then turned
 * into that enum's member, and the member's description and color are written back onto the item.
 * Items with no status, or whose object type has no mapped enum, are left unchanged.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Objects;
using System;

namespace OMS.Shared.Common.Extensions;

public static class ItemWithLineItemStatusExtensions
{
    public static void SetStatusValueAndColor(this IItemWithLineItemStatus item)
    {
        if (!item.LineItemStatus.HasValue)
        {
            return;
        }

        // The enum type depends only on the business object type, so the same number can mean
        // different statuses on different documents.
        var enumType = GetEnumType(item.BusinessObjectType);
        if (enumType == null || !enumType.IsEnum)
        {
            return;
        }

        // Parsing the number's text with Enum.Parse also accepts values that match no named
        // member, giving an unnamed enum value; for example, status 3 on a PurchaseOrder becomes
        // PurchaseOrderItemStatus value 3.
        var enumStatus = (Enum)Enum.Parse(enumType, item.LineItemStatus.Value.ToString());
        item.StatusValue = enumStatus.GetEnumDescription();
        item.StatusColor = enumStatus.GetEnumColor();
    }

    /// <summary>
    /// Bill and Invoice map to BillType and InvoiceType, and TransferRequest shares
    /// TransferOrderStatus with TransferOrder. Unlisted types yield null, which the caller treats
    /// as nothing to set.
    /// </summary>
    private static Type GetEnumType(BusinessObjectType type)
    {
        switch (type)
        {
            case BusinessObjectType.PurchaseOrder:
                return typeof(PurchaseOrderItemStatus);
            case BusinessObjectType.ContainerLoadOrder:
                return typeof(ContainerLoadOrderStatus);
            case BusinessObjectType.SaleOrder:
                return typeof(SaleOrderItemStatus);
            case BusinessObjectType.ShipOrder:
                return typeof(ShipOrderItemStatus);
            case BusinessObjectType.AssemblyOrder:
                return typeof(AssemblyOrderItemStatus);
            case BusinessObjectType.Bill:
                return typeof(BillType);
            case BusinessObjectType.VendorCredit:
                return typeof(VendorCreditStatus);
            case BusinessObjectType.Invoice:
                return typeof(InvoiceType);
            case BusinessObjectType.TransferOrder:
                return typeof(TransferOrderStatus);
            case BusinessObjectType.TransferRequest:
                return typeof(TransferOrderStatus);
            case BusinessObjectType.PickOrder:
                return typeof(PickOrderStatus);
            case BusinessObjectType.WorkOrder:
                return typeof(WorkOrderStatus);
            default:
                return null;
        }
    }
}
