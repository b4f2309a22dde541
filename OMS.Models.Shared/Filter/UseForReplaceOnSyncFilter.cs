/*
 * Paged criteria by item id, replace-on-sync item id and name, each null when not given.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class UseForReplaceOnSyncFilter : BaseFilter
    {
        public long? ItemId { get; set; }
        public long? ReplaceOnSyncItemId { get; set; }
        public string Name { get; set; }
    }
}
