namespace OMS.Domain.Models.Note
{
    /// <summary>
    /// A step the order notes screen runs with the notes once they are saved.
    /// </summary>
    public enum OrderNoteOperation
    {
        /// <summary>
        /// The notes are only saved.
        /// </summary>
        NoOperation = 0,
    }
}
