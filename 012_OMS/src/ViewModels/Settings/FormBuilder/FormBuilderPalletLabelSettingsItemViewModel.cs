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
    /// Read-only view over a pallet label form-builder field, shaped like the case label item but
    /// with pallet label sizes; nothing here raises change notifications.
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

        public string DisplayName => Model.DisplayName;

        /// <summary>
        /// Null read-only and display flags are passed through unchanged, so bindings must handle a
        /// missing value themselves.
        /// </summary>
        public bool? IsDisplayNameReadonly => Model.IsDisplayNameReadonly;

        public bool? DisplayOnUi => Model.DisplayOnUi;

        public bool? IsDisplayOnUiReadonly => Model.IsDisplayOnUiReadonly;

        public bool? DisplayOnPdf => Model.DisplayOnPdf;

        public bool? IsDisplayOnPdfReadonly => Model.IsDisplayOnPdfReadonly;

        public bool? ShowOnPdfEvenWhenEmpty => Model.ShowOnPdfEvenWhenEmpty;

        /// <summary>
        /// Both pallet size lists are the model's own, so a selection made through them edits the
        /// model with no copy taken.
        /// </summary>
        public IList<DisplaySelectorPalletLabelSizeItemModel> PalletLabelDisplayOnPdfSelectorOptions =>
            Model.PalletLabelDisplayOnPdfSelectorOptions;

        public IList<DisplaySelectorPalletLabelSizeItemModel> PalletLabelDisplayOnPdfSelectorSelectedOptions =>
            Model.PalletLabelDisplayOnPdfSelectorSelectedOptions;

        #endregion
    }
}
