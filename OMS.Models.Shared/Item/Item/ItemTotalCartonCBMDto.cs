/*
 * Pairs an item id with its total carton CBM, which may be null.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemTotalCartonCBMDto
{
    public long ItemId { get; set; }

    public decimal? ItemTotalCartonCBM { get; set; }
}
