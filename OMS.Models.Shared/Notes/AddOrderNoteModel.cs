using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Notes
{
    /// <summary>
    /// Adds a plain-text note to one document, with an option to cascade it to related documents.
    /// </summary>
    public class AddOrderNoteModel
    {
        public string Text { get; set; }
        public long EntityId { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public NoteReferenceType NoteReferenceType { get; set; }
        /// <summary>
        /// If true, the note will be also added to all related business objects (e.g. pick order notes will also be added to all its ship orders).
        /// </summary>
        public bool CascadeToRelated { get; set; }
    }
}
