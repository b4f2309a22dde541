/*
 * Extension that joins the texts of order notes into one string, one note per CRLF-separated line.
 */
using OMS.Domain.Models.Note;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Core.Helpers;
public static class NotesHelper
{
    public static String Combine(this IEnumerable<OrderNoteModel> notes)
    {
        return String.Join("\r\n", notes.Select(x => x.Text));
    }
}
