using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.Tag
{
    /// <summary>
    /// Minimal cross-reference for a tag on a transition rule row. Populated by
    /// <c>TransitionTagHelper.ToTransitionTagRefDto</c>; used in the per-pipeline
    /// transitions list view (rendered as colored badges with click-to-open) and
    /// stored in the rule's array field for the editor.
    /// </summary>
    public class TransitionTagRefDto
    {
        /// <summary>
        /// Kind is needed to resolve Id, because Id alone is not unique across kinds.
        /// </summary>
        public TagKind Kind { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
    }
}
