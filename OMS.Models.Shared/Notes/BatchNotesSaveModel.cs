namespace OMS.Models.Shared.Notes
{
    /// <summary>
    /// Bundles notes for several entities in a single save call. Written into one database transaction by the backend.
    /// Use when you have to save a note for a parent and might also need to create or update note for one or more children entities (cascade) simultaneously.
    /// </summary>
    public class BatchNotesSaveModel
    {
        /// <summary>
        /// All notes are written in one transaction, so if one fails, none are saved.
        /// </summary>
        public NoteModel[] Notes { get; set; }
    }
}
