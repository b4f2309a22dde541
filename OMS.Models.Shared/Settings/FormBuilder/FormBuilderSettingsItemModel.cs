using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

namespace OMS.Models.Shared.Settings.FormBuilder
{
    /// <summary>
    /// Field settings for a form item, adding display selectors, PDF decimal formatting and upload
    /// requirements to the shared base settings.
    /// </summary>
    public class FormBuilderSettingsItemModel : FormBuilderSettingsItemModelBase
    {
        /// <summary>
        /// Use only when form is configured to display display selectors
        /// </summary>
        public IList<DisplaySelectorItemModel> DisplayOnUiSelectorOptions { get; set; }

        /// <summary>
        /// False when the options list is null or empty, so a null list never throws here and
        /// counts the same as no selector.
        /// </summary>
        public bool HasDisplayOnUiSelector => DisplayOnUiSelectorOptions?.Any() == true;

        /// <summary>
        /// Holds the chosen entries, separate from the offered options; nothing here checks that
        /// the selections appear among the options.
        /// </summary>
        public IList<DisplaySelectorItemModel> DisplayOnUiSelectorSelectedOptions { get; set; }

        /// <summary>
        /// Use only when form is configured to display display selectors
        /// </summary>
        public IList<DisplaySelectorItemModel> DisplayOnPdfSelectorOptions { get; set; }

        /// <summary>
        /// Same null-safe check as the screen selector: null or empty options both give false.
        /// </summary>
        public bool HasDisplayOnPdfSelector => DisplayOnPdfSelectorOptions?.Any() == true;

        public IList<DisplaySelectorItemModel> DisplayOnPdfSelectorSelectedOptions { get; set; }

        public bool ShowOnlyTwoDecimalOnPdf { get; set; }

        /// <summary>
        /// Used for maintenance forms, field will be required on mobile uploader between aliased values
        /// </summary>
        public bool RequiredForItemUpload { get; set; }
    }
}
