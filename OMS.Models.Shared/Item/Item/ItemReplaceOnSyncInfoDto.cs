/*
 * Carries an item's type and the id of the item that replaces it on sync.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Item;

public class ItemReplaceOnSyncInfoDto : BaseDto
{
    public ItemType Type { get; set; }

    public long? ReplaceOnSyncItemId { get; set; }
}
