/*
 * Edit view model that wraps one pallet-label entry of the form builder settings, a
 * FormBuilderPalletLabelSettingsItemModel, for binding. It has the same shape as the case-label
 * item, but its two selector lists hold DisplaySelectorPalletLabelSizeItemModel items. Reads come
 * straight from Model, and writes go through the base class's SetProperty with a selector for the
 * view-model property and one for the model property. The class itself holds no state beyond what
 * EditViewModel keeps.
 */
using System.Collections.Generic;
using MireDex.Client.Utils;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Settings.FormBuilder
{
    /// <summary>
    /// Model is typed as FormBuilderPalletLabelSettingsItemModel through the generic base, and each
    /// member below is a direct pass-through to it.
    /// </summary>
    public class FormBuilderPalletLabelSettingsItemViewModel :
        EditViewModel<FormBuilderPalletLabelSettingsItemModel>,
        IFormBuilderPalletLabelSettingsItemViewModel
    {
        public FormBuilderPalletLabelSettingsItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #region IFormBuilderPalletLabelSettingsItemViewModel

        /// <summary>
        /// No null handling is done here: if the model's name is null, the binding receives null.
        /// </summary>
        public string DisplayName { get => Model.DisplayName; set => SetProperty(() => DisplayName, () => Model.DisplayName, Model, value); }

        public bool? IsDisplayNameReadonly { get => Model.IsDisplayNameReadonly; set => SetProperty(() => IsDisplayNameReadonly, () => Model.IsDisplayNameReadonly, Model, value); }

        public bool? DisplayOnUi { get => Model.DisplayOnUi; set => SetProperty(() => DisplayOnUi, () => Model.DisplayOnUi, Model, value); }

        public bool? IsDisplayOnUiReadonly { get => Model.IsDisplayOnUiReadonly; set => SetProperty(() => IsDisplayOnUiReadonly, () => Model.IsDisplayOnUiReadonly, Model, value); }

        /// <summary>
        /// Every bool? property keeps the model's three states (true, false and null) as they are.
        /// </summary>
        public bool? DisplayOnPdf { get => Model.DisplayOnPdf; set => SetProperty(() => DisplayOnPdf, () => Model.DisplayOnPdf, Model, value); }

        public bool? IsDisplayOnPdfReadonly { get => Model.IsDisplayOnPdfReadonly; set => SetProperty(() => IsDisplayOnPdfReadonly, () => Model.IsDisplayOnPdfReadonly, Model, value); }

        public bool? ShowOnPdfEvenWhenEmpty { get => Model.ShowOnPdfEvenWhenEmpty; set => SetProperty(() => ShowOnPdfEvenWhenEmpty, () => Model.ShowOnPdfEvenWhenEmpty, Model, value); }

        /// <summary>
        /// The model's list is shared by reference, so adding items through this getter changes
        /// Model without going through SetProperty.
        /// </summary>
        public IList<DisplaySelectorPalletLabelSizeItemModel> PalletLabelDisplayOnPdfSelectorOptions { get =>
            Model.PalletLabelDisplayOnPdfSelectorOptions; set => SetProperty(() => PalletLabelDisplayOnPdfSelectorOptions, () => Model.PalletLabelDisplayOnPdfSelectorOptions, Model, value); }

        /// <summary>
        /// The selected options are stored separately from the available options, and this class
        /// does not check that one is a subset of the other.
        /// </summary>
        public IList<DisplaySelectorPalletLabelSizeItemModel> PalletLabelDisplayOnPdfSelectorSelectedOptions { get =>
            Model.PalletLabelDisplayOnPdfSelectorSelectedOptions; set => SetProperty(() => PalletLabelDisplayOnPdfSelectorSelectedOptions, () => Model.PalletLabelDisplayOnPdfSelectorSelectedOptions, Model, value); }

        #endregion
    }
}
