/*
 * Request to set a bookmark on or off for an entity on a given form type, with Value as the new
 * state.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Dictionaries.Bookmark
{
    public class SwitchBookmarkContract
    {
        /// <summary>
        /// Nullable, so a request can name a type and form without an entity id.
        /// </summary>
        public long? EntityId { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public BookmarkFormType FormType { get; set; }
        public bool Value { get; set; }
    }
}
