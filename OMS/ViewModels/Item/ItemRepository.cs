using System.Collections.Generic;
using OMS.Models.Shared.Item.Item;

namespace OMS.ViewModels.Item
{
    /// <summary>
    /// The stored copies of the items an item pane has saved, by id: after a save the pane takes the
    /// item from here, so it shows what was stored rather than what was typed.
    /// </summary>
    public class ItemRepository
    {
        private readonly Dictionary<long, ItemDto> _items = new Dictionary<long, ItemDto>();

        /// <summary>
        /// Null for a null id or an item not stored yet.
        /// </summary>
        public ItemDto Get(long? id)
        {
            return id.HasValue && _items.TryGetValue(id.Value, out var item) ? item : null;
        }

        /// <summary>
        /// Keeps the item under its id, replacing an older copy; an item without an id is not kept.
        /// </summary>
        public void Save(ItemDto item)
        {
            if (item?.Id != null)
            {
                _items[item.Id.Value] = item;
            }
        }
    }
}
