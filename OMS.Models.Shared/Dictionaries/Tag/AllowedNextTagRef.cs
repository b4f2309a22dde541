using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.Tag
{
    /// <summary>
    /// Minimal (Kind, Id) pair sent in <c>LoadAllowedNextTags</c> payloads.
    /// Serves both the rule's source tag and the current-tag list and avoids
    /// shipping a whole tag payload just to exclude one row.
    /// </summary>
    public class AllowedNextTagRef
    {
        public TagKind Kind { get; set; }
        public long Id { get; set; }
    }
}
