/*
 * Carries a list of item ids; ItemPriceLevelModel extends it.
 */
namespace OMS.Models.Shared.Item.Item.Params;

public class ItemIdsModel
{
    public IList<long> ItemIds { get; set; }
}
