/*
 * A parent contract that receives a settings item and reports a column name as a string.
 */
namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IFormBuilderGroupParentViewModel
    {
        void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model);

        string GetPutCustomFieldAfterColumnName();
    }
}
