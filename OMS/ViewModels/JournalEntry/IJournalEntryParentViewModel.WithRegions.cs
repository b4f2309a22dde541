/*
 * Exposes whether the journal entry parent view model has finished initializing.
 */
namespace OMS.ViewModels.JournalEntry;

public interface IJournalEntryParentViewModel
{
    #region Properties

    bool IsInitialized { get; }

    #endregion
}
