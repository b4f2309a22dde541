/*
 * Save request that wraps a single ArchiveItemDto.
 */
using OMS.Models.Shared.Item.Item;

namespace OMS.Models.Shared.ArchiveItem.Save
{
    public class ArchiveItemSaveModel
    {
        public ArchiveItemDto ItemDto { get; set; }
    }
}
