/*
 * Notes aimed at a named target. RemoveOther starts as true unless it is explicitly set to false.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Notes
{
    public class TargetNotesDto : NameDto, ITargetNotes
    {
        public IList<OrderNoteDto> Notes { get; set; }
        public bool RemoveOther { get; set; } = true;
    }
}
