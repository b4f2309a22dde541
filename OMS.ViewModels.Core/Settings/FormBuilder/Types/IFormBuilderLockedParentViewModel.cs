/*
 * A parent contract that is passed a settings item both to raise and to check its locked state.
 */
namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IFormBuilderLockedParentViewModel
    {
        void RaiseLocked(IFormBuilderSettingsItemViewModel model);

        void CheckLockedState(IFormBuilderSettingsItemViewModel model);
    }
}
