/*
 * Lets a journal entry child ask whether its parent has finished initializing.
 */
namespace OMS.ViewModels.JournalEntry
{
    public interface IJournalEntryParentViewModel
    {
        bool IsInitialized { get; }
    }
}
