/*
 * Outcome of a journal entry save: whether it saved, an empty-account flag and a validation
 * message.
 */
namespace OMS.Models.Shared.JournalEntry
{
    public class SaveJournalEntryResultModel
    {
        public bool IsSaved { get; set; }

        public bool IsEmptyAccount { get; set; }

        public string ValidationError { get; set; }
    }
}
