using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.SellingItem
{
    /// <summary>
    /// Loads selling items of the given type whose name matches the search text.
    /// </summary>
    public class LoadSellingItemsModel
    {
        public ItemType Type { get; set; }
        public string SearchFilter { get; set; }
    }
}
