using System.Collections.Generic;
using MireDex.Client.Utils;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Settings.FormBuilder
{
    /// <summary>
    /// View over one form-builder field row; apart from the custom field position, every value is
    /// read straight from the model.
    /// </summary>
    public class FormBuilderSettingsItemViewModel : EditViewModel<FormBuilderSettingsItemModel>,
        IFormBuilderSettingsItemViewModel
    {
        /// <summary>
        /// Held weakly so a child row does not keep its parent group alive; the parent can be
        /// collected and this then reads null.
        /// </summary>
        private WeakReferenceEx<IFormBuilderGroupParentViewModel> _parentViewModel;

        public FormBuilderSettingsItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public IFormBuilderGroupParentViewModel ParentViewModel
        {
            // Null when no parent was ever set or the parent has been collected; callers must
            // check.
            get => _parentViewModel?.Target;
            // Each set wraps the value in a new weak reference, including null, so it never keeps
            // a strong hold on the parent.
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderGroupParentViewModel>(value);
        }

        #region IFormBuilderSettingsItemViewModel

        /// <summary>
        /// Null display names become an empty string so bindings never receive null; the other
        /// pass-through members do not do this.
        /// </summary>
        public string DisplayName => Model.DisplayName ?? string.Empty;

        public bool? IsDisplayNameReadonly => Model.IsDisplayNameReadonly;

        public bool? DisplayOnUi => Model.DisplayOnUi;

        public bool? IsDisplayOnUiReadonly => Model.IsDisplayOnUiReadonly;

        public bool? HideDisplayOnUiSetting => Model.HideDisplayOnUiSetting;

        public bool? DisplayOnPdf => Model.DisplayOnPdf;

        public bool? IsDisplayOnPdfReadonly => Model.IsDisplayOnPdfReadonly;

        public bool? HideDisplayOnPdfSetting => Model.HideDisplayOnPdfSetting;

        public List<DisplaySelectorItemModel> DisplayOnUiSelectorOptions => Model.DisplayOnUiSelectorOptions;

        public List<DisplaySelectorItemModel> DisplayOnUiSelectorSelectedOptions =>
            Model.DisplayOnUiSelectorSelectedOptions;

        public List<DisplaySelectorItemModel> DisplayOnPdfSelectorOptions => Model.DisplayOnPdfSelectorOptions;

        public List<DisplaySelectorItemModel> DisplayOnPdfSelectorSelectedOptions =>
            Model.DisplayOnPdfSelectorSelectedOptions;

        public bool Locked => Model.Locked;

        public bool IsRequired => Model.IsRequired;

        public bool IsRequiredReadonly => Model.IsRequiredReadonly;

        public bool ShowOnlyTwoDecimalOnPdf => Model.ShowOnlyTwoDecimalOnPdf;

        public bool RequiredForItemUpload => Model.RequiredForItemUpload;

        public bool PutCustomFieldAfter => Model.PutCustomFieldAfter;

        public bool IsPutCustomFieldAfterReadonly => Model.IsPutCustomFieldAfterReadonly;

        public bool DisplayOnExcel => Model.DisplayOnExcel;

        public bool DisplayOnExcelReadonly => Model.DisplayOnExcelReadonly;

        public bool? HideOnSpecificCase => Model.HideOnSpecificCase;

        public bool? DisplayHideOnSpecificCaseSetting => Model.DisplayHideOnSpecificCaseSetting;

        public bool? HideOnSpecificCaseSettingReadonly => Model.HideOnSpecificCaseSettingReadonly;

        public bool HideIsRequiredSetting => Model.HideIsRequiredSetting;

        public bool SortByDefaultOnPdf => Model.SortByDefaultOnPdf;

        public bool? ShowOnPdfEvenWhenEmpty => Model.ShowOnPdfEvenWhenEmpty;

        /// <summary>
        /// The only member here that writes to the model, so it must raise the change itself for
        /// the view to refresh.
        /// </summary>
        public void UpdatePutCustomFieldAfter(bool newValue)
        {
            Model.PutCustomFieldAfter = newValue;
            // Uses nameof so a rename of the property keeps the notification in step; the two
            // flags are passed to the base class as they stand.
            RaisePropertyChanged(nameof(PutCustomFieldAfter), false, true);
        }

        #endregion
    }
}
