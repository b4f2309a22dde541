/*
 * Passes arrays of notes, descriptions, tags and tags marked for deletion into a note edit screen.
 * It also carries flags for showing tags, showing descriptions, header mode and hiding the memo.
 */
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models
{
    public class NoteOrderEditNavigationModel
    {
        public BusinessObjectType BusinessObjectType { get; set; }

        public OrderNoteModel[] NoteModel { get; set; }

        public OrderDescriptionModel[] OrderDescription { get; set; }

        public bool ShowTags { get; set; }

        public bool ShowDescriptions { get; set; }

        public TagModel[] TagModel { get; set; }

        public TagModel[] TagsForDeletion { get; set; }
        
        public bool IsHeader { get; set; }
        public bool HideMemo { get; set; }
    }
}
