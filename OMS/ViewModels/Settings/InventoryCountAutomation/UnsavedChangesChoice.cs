/*
 * Answers to an unsaved-changes prompt: save, discard, or cancel.
 */
namespace OMS.ViewModels.Settings.InventoryCountAutomation;

public enum UnsavedChangesChoice
{
    Save,
    Discard,
    Cancel
}
