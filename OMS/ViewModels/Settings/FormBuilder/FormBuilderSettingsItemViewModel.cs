/*
 * Edit view model that wraps one field entry of the form builder settings, a
 * FormBuilderSettingsItemModel, and adds a link to the group view model that owns it. Most
 * properties are pass-throughs: the getters read from Model and the setters go through the base
 * class's SetProperty with a selector for the view-model property and one for the model property.
 * Properties without a setter, such as the Hide…, …Readonly and DisplayHideOnSpecificCaseSetting
 * members, only mirror the model and cannot be changed through this class.
 * UpdatePutCustomFieldAfter is the one path that writes to Model directly and then raises the
 * change notification itself.
 */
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
    /// Unlike the label items, this type also carries a parent link and an extra update method on
    /// top of the pass-through properties.
    /// </summary>
    public class FormBuilderSettingsItemViewModel : EditViewModel<FormBuilderSettingsItemModel>,
        IFormBuilderSettingsItemViewModel
    {
        /// <summary>
        /// Null until ParentViewModel is first assigned; the setter replaces it with a new wrapper
        /// each time.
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
            // Returns null if no parent has ever been set; otherwise it returns whatever the
            // wrapper's Target yields.
            get => _parentViewModel?.Target;
            // A new WeakReferenceEx is built on every assignment, including when value is null.
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderGroupParentViewModel>(value);
        }

        #region IFormBuilderSettingsItemViewModel

        /// <summary>
        /// Maps a null model name to string.Empty on read, so bindings never see null here, but a
        /// null written back is still passed on to SetProperty.
        /// </summary>
        public string DisplayName { get => Model.DisplayName ?? string.Empty; set => SetProperty(() => DisplayName, () => Model.DisplayName, Model, value); }

        public bool? IsDisplayNameReadonly { get => Model.IsDisplayNameReadonly; set => SetProperty(() => IsDisplayNameReadonly, () => Model.IsDisplayNameReadonly, Model, value); }

        public bool? DisplayOnUi { get => Model.DisplayOnUi; set => SetProperty(() => DisplayOnUi, () => Model.DisplayOnUi, Model, value); }

        public bool? IsDisplayOnUiReadonly { get => Model.IsDisplayOnUiReadonly; set => SetProperty(() => IsDisplayOnUiReadonly, () => Model.IsDisplayOnUiReadonly, Model, value); }

        /// <summary>
        /// Read-only mirror of the model; because there is no setter, whatever sets this value on
        /// the model controls it.
        /// </summary>
        public bool? HideDisplayOnUiSetting => Model.HideDisplayOnUiSetting;

        public bool? DisplayOnPdf { get => Model.DisplayOnPdf; set => SetProperty(() => DisplayOnPdf, () => Model.DisplayOnPdf, Model, value); }

        public bool? IsDisplayOnPdfReadonly { get => Model.IsDisplayOnPdfReadonly; set => SetProperty(() => IsDisplayOnPdfReadonly, () => Model.IsDisplayOnPdfReadonly, Model, value); }

        public bool? HideDisplayOnPdfSetting => Model.HideDisplayOnPdfSetting;

        public IList<DisplaySelectorItemModel> DisplayOnUiSelectorOptions { get => Model.DisplayOnUiSelectorOptions; set => SetProperty(() => DisplayOnUiSelectorOptions, () => Model.DisplayOnUiSelectorOptions, Model, value); }

        public IList<DisplaySelectorItemModel> DisplayOnUiSelectorSelectedOptions { get =>
            Model.DisplayOnUiSelectorSelectedOptions; set => SetProperty(() => DisplayOnUiSelectorSelectedOptions, () => Model.DisplayOnUiSelectorSelectedOptions, Model, value); }

        public IList<DisplaySelectorItemModel> DisplayOnPdfSelectorOptions { get => Model.DisplayOnPdfSelectorOptions; set => SetProperty(() => DisplayOnPdfSelectorOptions, () => Model.DisplayOnPdfSelectorOptions, Model, value); }

        public IList<DisplaySelectorItemModel> DisplayOnPdfSelectorSelectedOptions { get =>
            Model.DisplayOnPdfSelectorSelectedOptions; set => SetProperty(() => DisplayOnPdfSelectorSelectedOptions, () => Model.DisplayOnPdfSelectorSelectedOptions, Model, value); }

        /// <summary>
        /// Locked, IsRequired and the other bool members below are non-nullable, so they cannot
        /// carry the unset state that the bool? flags can.
        /// </summary>
        public bool Locked { get => Model.Locked; set => SetProperty(() => Locked, () => Model.Locked, Model, value); }

        public bool IsRequired { get => Model.IsRequired; set => SetProperty(() => IsRequired, () => Model.IsRequired, Model, value); }

        /// <summary>
        /// Has no setter, so the read-only state of IsRequired can be changed only on the model.
        /// </summary>
        public bool IsRequiredReadonly => Model.IsRequiredReadonly;

        public bool ShowOnlyTwoDecimalOnPdf { get => Model.ShowOnlyTwoDecimalOnPdf; set => SetProperty(() => ShowOnlyTwoDecimalOnPdf, () => Model.ShowOnlyTwoDecimalOnPdf, Model, value); }

        public bool RequiredForItemUpload { get => Model.RequiredForItemUpload; set => SetProperty(() => RequiredForItemUpload, () => Model.RequiredForItemUpload, Model, value); }

        public bool PutCustomFieldAfter { get => Model.PutCustomFieldAfter; set => SetProperty(() => PutCustomFieldAfter, () => Model.PutCustomFieldAfter, Model, value); }

        public bool IsPutCustomFieldAfterReadonly => Model.IsPutCustomFieldAfterReadonly;

        public bool DisplayOnExcel { get => Model.DisplayOnExcel; set => SetProperty(() => DisplayOnExcel, () => Model.DisplayOnExcel, Model, value); }

        public bool DisplayOnExcelReadonly => Model.DisplayOnExcelReadonly;

        /// <summary>
        /// HideOnSpecificCase can be edited, while the two members after it, which describe how its
        /// setting is shown, are read-only.
        /// </summary>
        public bool? HideOnSpecificCase { get => Model.HideOnSpecificCase; set => SetProperty(() => HideOnSpecificCase, () => Model.HideOnSpecificCase, Model, value); }

        public bool? DisplayHideOnSpecificCaseSetting => Model.DisplayHideOnSpecificCaseSetting;

        public bool? HideOnSpecificCaseSettingReadonly => Model.HideOnSpecificCaseSettingReadonly;

        public bool HideIsRequiredSetting => Model.HideIsRequiredSetting;

        public bool SortByDefaultOnPdf { get => Model.SortByDefaultOnPdf; set => SetProperty(() => SortByDefaultOnPdf, () => Model.SortByDefaultOnPdf, Model, value); }

        public bool? ShowOnPdfEvenWhenEmpty { get => Model.ShowOnPdfEvenWhenEmpty; set => SetProperty(() => ShowOnPdfEvenWhenEmpty, () => Model.ShowOnPdfEvenWhenEmpty, Model, value); }

        /// <summary>
        /// Sets PutCustomFieldAfter without going through SetProperty, then notifies listeners
        /// explicitly.
        /// </summary>
        public void UpdatePutCustomFieldAfter(bool newValue)
        {
            // The model is written before the notification, so any listener that reads
            // PutCustomFieldAfter in response already sees the new value.
            Model.PutCustomFieldAfter = newValue;
            // The two flag arguments are handled by the base class's RaisePropertyChanged; the
            // change is raised under the same property name that the setter uses.
            RaisePropertyChanged(nameof(PutCustomFieldAfter), false, true);
        }

        #endregion
    }
}
