namespace OMS.Models.Shared.Notes
{
    /// <summary>
    /// Note on a user task; TaskName is filled only when it is asked for.
    /// </summary>
    public class TaskNoteDto : NoteDto
    {
        public long TaskId { get; set; }

        /// <summary>
        /// User task name (e.g. "CUSTOMCALL-000036"). Returned only when includeTaskName=true on GetNotes.
        /// </summary>
        public string TaskName { get; set; }
    }
}
