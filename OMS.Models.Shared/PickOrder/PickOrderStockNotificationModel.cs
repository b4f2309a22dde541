/*
 * Supplies values for a pick order stock email. Each property is tagged with an EmailShortcut
 * type, and ItemList builds the line table as text from Items.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Emails;
using OMS.Shared.Common.Emails.PickOrder;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Markup;

namespace OMS.Models.Shared.PickOrder;

public class PickOrderStockNotificationModel
{
    [EmailShortcut(EmailShortcutType.PickOrderNumber)]
    public string Number { get; set; }

    [EmailShortcut(EmailShortcutType.CustomerDisplayName)]
    public string CustomerDisplayName { get; set; }

    [EmailShortcut(EmailShortcutType.CustomerPhone)]
    public string CustomerPhone { get; set; }

    [EmailShortcut(EmailShortcutType.WarehouseName)]
    public string WarehouseName { get; set; }

    [EmailShortcut(EmailShortcutType.PickerName)]
    public string PickerName { get; set; }

    [EmailShortcut(EmailShortcutType.PickDate)]
    public DateTime? PickDate { get; set; }

    [EmailShortcut(EmailShortcutType.RequestedShipDate)]
    public DateTime? RequestedShipDate { get; set; }

    [EmailShortcut(EmailShortcutType.PickOrderNote)]
    public string Note { get; set; }

    /// <summary>
    /// Rebuilt on every read. Lines with no Index go last, since they sort as int.MaxValue; ties
    /// sort by Sku. Quantities use "#,0.#####", so 1234.5 becomes "1,234.5" and 2 becomes "2", with
    /// at most five decimals. A null quantity becomes an empty cell. Items must not be null when
    /// this is read.
    /// </summary>
    [EmailShortcut(EmailShortcutType.PickOrderItemList)]
    public string ItemList => new ItemsTable(
        new PickOrderStockItemsTableHeader(),
        Items.OrderBy(i => i.Index ?? int.MaxValue).ThenBy(r => r.Sku)
        .Select(x => new PickOrderStockItemsTableRow(
            x.Sku, x.ItemName, x.Description, x.InventoryLocation, x.RequestedQty?.ToString("#,0.#####") ?? string.Empty,
            x.Uom, x.BackorderQty?.ToString("#,0.#####") ?? string.Empty, x.Action, x.Reason, x.SourceOrder))
        .ToList<IElement>()
        ).AsString();

    public IList<PickOrderItemStockNotificationModel> Items { get; set; } = new List<PickOrderItemStockNotificationModel>();
}

/// <summary>
/// One row of the stock email's item table.
/// </summary>
public class PickOrderItemStockNotificationModel
{
    public string Description { get; set; }

    public int? Index { get; set; }

    public string Action { get; set; }

    public string Sku { get; set; }

    public string ItemName { get; set; }

    public string InventoryLocation { get; set; }

    public decimal? RequestedQty { get; set; }

    public string Uom { get; set; }

    public decimal? BackorderQty { get; set; }

    public string Reason { get; set; }

    public A SourceOrder { get; set; }
}
