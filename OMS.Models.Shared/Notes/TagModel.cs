/*
 * Tag entry with an optional stored Id and a Guid InternalId that is generated for each instance.
 * Unsaved tags, whose Id is null, therefore stay distinguishable from one another.
 * Tags.CreateNotForSave builds one already flagged NotForSave.
 */
using System;

namespace OMS.Models.Shared.Notes
{
    public class TagModel
    {
        public TagModel()
        {
            // Runs for every construction, including CreateNotForSave. When Newtonsoft
            // deserializes JSON that contains InternalId, the property setter then overwrites this
            // value.
            InternalId = Guid.NewGuid();
        }

        public long? Id { get; set; }
        public string Text { get; set; }
        public bool NotForSave { get; set; }
        public int? Index { get; set; }
        public Guid InternalId { get; set; }
    }

    public static class Tags
    {
        public static TagModel CreateNotForSave(string text)
        {
            return new TagModel { Text = text, NotForSave = true };
        }
    }
}
