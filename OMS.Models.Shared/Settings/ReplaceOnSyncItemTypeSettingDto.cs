/*
 * One item-type entry: an Enabled switch and an optional replacement item id.
 */
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Settings
{
    public class ReplaceOnSyncItemTypeSettingDto
    {
        public ItemType ItemType { get; set; }
        public bool Enabled { get; set; }
        public long? ReplacementItemId { get; set; }
    }
}
