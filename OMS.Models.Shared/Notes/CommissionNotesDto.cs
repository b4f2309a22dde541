using System.Collections.Generic;

namespace OMS.Models.Shared.Notes
{
    /// <summary>
    /// Commission notes of one entity, with the log entries kept apart from the user notes.
    /// </summary>
    public class CommissionNotesDto
    {
        public IList<OrderNoteDto> Notes { get; set; }

        public IList<OrderNoteDto> Logs { get; set; }
    }
}
