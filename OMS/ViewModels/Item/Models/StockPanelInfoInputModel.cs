/*
 * Mutable input for a stock panel: the chosen item and overview tab, an optional warehouse id, and
 * a flag.
 */
using OMS.Domain.Models.Item;
using OMS.ViewModels.Core.Base.Enums;

namespace OMS.ViewModels.Item.Models;
public class StockPanelInfoInputModel
{
    public ItemListModel? Item { get; set; }

    public ItemOverviewTabMenu SelectedTab { get; set; }

    public long? WarehouseId { get; set; }

    public bool EmptyWarehouseIsAll { get; set; }
}
