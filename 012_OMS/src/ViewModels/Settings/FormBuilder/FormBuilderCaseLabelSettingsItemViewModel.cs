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
    /// Read-only view over a case label form-builder field; every property passes straight through
    /// to the model, so changes show only when the model is replaced or a property change is raised
    /// elsewhere.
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

        public string DisplayName => Model.DisplayName;

        /// <summary>
        /// Nullable flags pass null through unchanged, so the view must treat null as its own state
        /// rather than false.
        /// </summary>
        public bool? IsDisplayNameReadonly => Model.IsDisplayNameReadonly;

        public bool? DisplayOnUi => Model.DisplayOnUi;

        public bool? IsDisplayOnUiReadonly => Model.IsDisplayOnUiReadonly;

        public bool? DisplayOnPdf => Model.DisplayOnPdf;

        public bool? IsDisplayOnPdfReadonly => Model.IsDisplayOnPdfReadonly;

        public bool? ShowOnPdfEvenWhenEmpty => Model.ShowOnPdfEvenWhenEmpty;

        /// <summary>
        /// The option list and the selected list come from the model as they are, so edits to
        /// either list act on the model's own list.
        /// </summary>
        public IList<DisplaySelectorCaseLabelSizeItemModel> CaseLabelDisplayOnPdfSelectorOptions =>
            Model.CaseLabelDisplayOnPdfSelectorOptions;

        public IList<DisplaySelectorCaseLabelSizeItemModel> CaseLabelDisplayOnPdfSelectorSelectedOptions =>
            Model.CaseLabelDisplayOnPdfSelectorSelectedOptions;

        #endregion
    }
}
