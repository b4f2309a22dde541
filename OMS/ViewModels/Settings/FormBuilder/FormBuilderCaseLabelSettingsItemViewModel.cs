/*
 * Edit view model that exposes one case-label entry of the form builder settings as bindable
 * properties over a FormBuilderCaseLabelSettingsItemModel. Each getter reads straight from Model,
 * and each setter passes the new value to the base class's SetProperty along with a selector for
 * this property and one for the matching model property. The model therefore stays the only store,
 * and the view model keeps no copy of its own. The constructor only forwards its four dependencies
 * to EditViewModel.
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
    /// The generic argument of EditViewModel fixes Model as a
    /// FormBuilderCaseLabelSettingsItemModel, which every property below reads and writes.
    /// </summary>
    public class FormBuilderCaseLabelSettingsItemViewModel :
        EditViewModel<FormBuilderCaseLabelSettingsItemModel>,
        IFormBuilderCaseLabelSettingsItemViewModel
    {
        public FormBuilderCaseLabelSettingsItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #region IFormBuilderCaseLabelSettingsItemViewModel

        /// <summary>
        /// Returns Model.DisplayName unchanged, so a null name stays null here, unlike the general
        /// settings item, which maps null to an empty string.
        /// </summary>
        public string DisplayName { get => Model.DisplayName; set => SetProperty(() => DisplayName, () => Model.DisplayName, Model, value); }

        /// <summary>
        /// The nullable flags pass null through in both directions, and nothing in this class turns
        /// null into false.
        /// </summary>
        public bool? IsDisplayNameReadonly { get => Model.IsDisplayNameReadonly; set => SetProperty(() => IsDisplayNameReadonly, () => Model.IsDisplayNameReadonly, Model, value); }

        public bool? DisplayOnUi { get => Model.DisplayOnUi; set => SetProperty(() => DisplayOnUi, () => Model.DisplayOnUi, Model, value); }

        public bool? IsDisplayOnUiReadonly { get => Model.IsDisplayOnUiReadonly; set => SetProperty(() => IsDisplayOnUiReadonly, () => Model.IsDisplayOnUiReadonly, Model, value); }

        public bool? DisplayOnPdf { get => Model.DisplayOnPdf; set => SetProperty(() => DisplayOnPdf, () => Model.DisplayOnPdf, Model, value); }

        public bool? IsDisplayOnPdfReadonly { get => Model.IsDisplayOnPdfReadonly; set => SetProperty(() => IsDisplayOnPdfReadonly, () => Model.IsDisplayOnPdfReadonly, Model, value); }

        public bool? ShowOnPdfEvenWhenEmpty { get => Model.ShowOnPdfEvenWhenEmpty; set => SetProperty(() => ShowOnPdfEvenWhenEmpty, () => Model.ShowOnPdfEvenWhenEmpty, Model, value); }

        /// <summary>
        /// The getter returns the model's own list instance rather than a copy, so changes made to
        /// it land directly in the model.
        /// </summary>
        public IList<DisplaySelectorCaseLabelSizeItemModel> CaseLabelDisplayOnPdfSelectorOptions { get =>
            Model.CaseLabelDisplayOnPdfSelectorOptions; set => SetProperty(() => CaseLabelDisplayOnPdfSelectorOptions, () => Model.CaseLabelDisplayOnPdfSelectorOptions, Model, value); }

        /// <summary>
        /// Holds the chosen subset of the options above; nothing in this class checks that its
        /// items appear in CaseLabelDisplayOnPdfSelectorOptions.
        /// </summary>
        public IList<DisplaySelectorCaseLabelSizeItemModel> CaseLabelDisplayOnPdfSelectorSelectedOptions { get =>
            Model.CaseLabelDisplayOnPdfSelectorSelectedOptions; set => SetProperty(() => CaseLabelDisplayOnPdfSelectorSelectedOptions, () => Model.CaseLabelDisplayOnPdfSelectorSelectedOptions, Model, value); }

        #endregion
    }
}
