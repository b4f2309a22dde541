/*
 * Holds a name with an optional count; either one may be null.
 */
namespace OMS.Controls.NoteOrder;

public class NoteInfo
{
    public int? Count { get; set; }
    public string? Name { get; set; }
}
