/*
 * Short read view of a note with a preformatted date string and author name; ToString returns
 * Text, so list displays show the note body.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Note
{
    public class NoteShortModel : IdModel
    {
        public string Text { get; set; }

        public bool Default { get; set; }

        public string CreateDate { get; set; }

        public string FullName { get; set; }

        public override string ToString() => Text;
    }
}
