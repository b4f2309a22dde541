/*
 * Identifies the note to delete by its activity id and note id.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;

public class CollectionActivityDeleteNoteContract
{
    public Guid CollectionActivityId { get; set; }

    public Guid NoteId { get; set; }
}
