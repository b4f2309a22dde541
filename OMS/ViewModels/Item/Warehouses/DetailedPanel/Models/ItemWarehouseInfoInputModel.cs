/*
 * Carries an item id and an optional warehouse id into the warehouse detail panel.
 */
namespace OMS.ViewModels.Item.Warehouses.DetailedPanel.Models;

public class ItemWarehouseInfoInputModel
{
    public long ItemId { get; set; }
    public long? WarehouseId { get; set; }
}
