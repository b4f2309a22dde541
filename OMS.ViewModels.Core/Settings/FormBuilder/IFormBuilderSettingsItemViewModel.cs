/*
 * Full form-builder settings item for a field. It holds its FormBuilderSettingsItemModel, the
 * available and selected option lists for UI and PDF display, and flags for locking, requirement,
 * Excel, PDF formatting and sorting, item upload and custom-field placement. It also links to its
 * parent group.
 */
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder;

public interface IFormBuilderSettingsItemViewModel : IFormBuilderSettingsItemViewModelBase
{
    FormBuilderSettingsItemModel Model { get; set; }

    IList<DisplaySelectorItemModel> DisplayOnUiSelectorOptions { get; set; }

    IList<DisplaySelectorItemModel> DisplayOnUiSelectorSelectedOptions { get; set; }

    IList<DisplaySelectorItemModel> DisplayOnPdfSelectorOptions { get; set; }

    IList<DisplaySelectorItemModel> DisplayOnPdfSelectorSelectedOptions { get; set; }

    bool Locked { get; set; }

    bool IsRequired { get; set; }

    bool DisplayOnExcel { get; set; }

    bool ShowOnlyTwoDecimalOnPdf { get; set; }

    bool RequiredForItemUpload { get; set; }

    bool PutCustomFieldAfter { get; set; }

    /// <summary>
    /// The one nullable flag this interface adds, so it can hold an unset state besides true and
    /// false.
    /// </summary>
    bool? HideOnSpecificCase { get; set; }

    bool SortByDefaultOnPdf { get; set; }

    IFormBuilderGroupParentViewModel ParentViewModel { get; set; }

    /// <summary>
    /// Method form beside the settable PutCustomFieldAfter property, taking the new value as its
    /// argument.
    /// </summary>
    void UpdatePutCustomFieldAfter(bool newValue);
}
