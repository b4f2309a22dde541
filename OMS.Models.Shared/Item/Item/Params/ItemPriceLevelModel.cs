/*
 * Adds a flag to the inherited item id list asking that warehouses be included.
 */
namespace OMS.Models.Shared.Item.Item.Params;

public class ItemPriceLevelModel : ItemIdsModel
{
    public bool IncludeWarehouse { get; set; }
}
