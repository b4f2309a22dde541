/*
 * Contract for any record that has a nullable Id and a list of order notes.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Notes
{
    public interface ITargetNotes
    {
        long? Id { get; set; }

        IList<OrderNoteDto> Notes { get; set; }
    }
}
