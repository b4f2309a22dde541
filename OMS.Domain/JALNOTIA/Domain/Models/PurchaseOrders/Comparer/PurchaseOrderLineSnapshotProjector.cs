/*
 * Turns purchase order lines into order line snapshots, copying ids, quantity and index and
 * deriving a display name and a description for each line. Item names follow the chosen display
 * mode, and the description is the line's default one. The output keeps the input order, one
 * snapshot per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Comparer.OrderLines;
using OMS.Shared.Common.Enums.Settings;

namespace OMS.Domain.Models.PurchaseOrders.Comparer;

public class PurchaseOrderLineSnapshotProjector
{
    public IList<OrderLineSnapshotDto> Project(IList<PurchaseOrderItemShortModel> items, ItemNameDisplayMode itemNameDisplayMode)
    {
        // A null list yields an empty list rather than null, so callers can enumerate the result
        // at once.
        if (items == null)
            return new List<OrderLineSnapshotDto>();

        return items.Select(item => new OrderLineSnapshotDto
        {
            LineId = item.Id,
            ClientLineId = item.Id == null ? item.InternalUniqueId : null,
            ItemId = item.ItemId,
            ItemNumber = GetItemName(item, itemNameDisplayMode),
            Description = GetDescription(item),
            Qty = item.Qty ?? 0,
            Index = item.Index
        }).ToList();
    }

    private string GetItemName(PurchaseOrderItemShortModel item, ItemNameDisplayMode itemNameDisplayMode)
    {
        var itemName = string.Empty;
        // A display mode matched by none of the three branches leaves the empty string. A null
        // item or Item gives a null name in the first two modes.
        if (itemNameDisplayMode == ItemNameDisplayMode.ShowItemName)
        {
            itemName = item?.Item?.Name;
        }
        else if (itemNameDisplayMode == ItemNameDisplayMode.ShowSku)
        {
            itemName = item?.Item?.SKUNumber;
        }
        else if (itemNameDisplayMode == ItemNameDisplayMode.ShowSkuAndItemName)
        {
            // For example, Name "Chair" and SKU "C-1" give "Chair, C-1". If Item is null, string
            // concatenation treats the nulls as empty and the result is ", ".
            itemName = item?.Item?.Name + ", " + item?.Item?.SKUNumber;
        }

        return itemName;
    }

    private string GetDescription(PurchaseOrderItemShortModel orderItemModel)
    {
        // Returns the text of the first description flagged ShowAsDefault, or null when there is
        // none or Descriptions is null.
        return orderItemModel.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text;
    }
}
