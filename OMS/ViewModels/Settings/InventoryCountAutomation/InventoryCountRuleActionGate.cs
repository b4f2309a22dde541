namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
    // Preview needs a saved rule without unsaved changes; Generate also needs
    // the rule not to be paused.
    public class InventoryCountRuleActionGate
    {
        /// <summary>
        /// Generate needs everything Preview needs, so it is never allowed when Preview is not.
        /// </summary>
        public bool CanPreview(bool isSaved, bool hasUnsavedChanges)
            => isSaved && !hasUnsavedChanges;

        public bool CanGenerate(bool isSaved, bool hasUnsavedChanges, bool isPaused)
            => this.CanPreview(isSaved, hasUnsavedChanges) && !isPaused;
    }
}
