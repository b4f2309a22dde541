/*
 * Property attribute that carries per-field form builder settings: default on/off values for UI,
 * PDF and Excel display, whether each of those settings is readonly or hidden, required and locked
 * state, hide-on-specific-case options, a tab type, a PDF sort default and interference support.
 * Each setting arrives as an optional constructor parameter and is copied into a settable property
 * of the same name, so a usage site names only what differs from the defaults.
 */
using OMS.Shared.Common.Enums.FormBuilder;
using System;
using System.ComponentModel.DataAnnotations;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class FormBuilderItemSettingsAttribute : Attribute
    {
        /// <summary>
        /// Only the UI and PDF display defaults start true; every other flag starts false and
        /// TabType starts at Unknown. For example, [FormBuilderItemSettings(isRequired: true)]
        /// gives IsRequired true, DisplayOnUiDefaultValue true and IsRequiredReadonly false.
        /// Because the properties also have setters, a value can be given as a named property as
        /// well.
        /// </summary>
        public FormBuilderItemSettingsAttribute(bool isDisplayNameReadonly = false,
            bool displayOnUiDefaultValue = true, bool isDisplayOnUiReadonly = false, bool hideDisplayOnUiSetting = false,
            bool displayOnPdfDefaultValue = true, bool isDisplayOnPdfReadonly = false, bool hideDisplayOnPdfSetting = false,
            bool putCustomFieldAfterValue = false, bool isPutCustomFieldAfterReadonly = false, 
            bool lockedValue = false,
            bool isRequired = false, bool isRequiredReadonly = false, bool displayOnExcel = false, bool displayOnExcelReadonly = false,
            bool hideIsRequiredSetting = false, bool hideOnSpecificCase = false, bool displayHideOnSpecificCaseSetting = false,
            bool hideOnSpecificCaseSettingReadonly = false, FormBuilderTabType tabType = FormBuilderTabType.Unknown, 
            bool sortByDefaultOnPdf = false, bool interferenceSupport = false)
        {
            // Adding a setting takes a parameter, a property and an assignment here; without the
            // assignment the property stays at its type default.
            IsDisplayNameReadonly = isDisplayNameReadonly;
            DisplayOnUiDefaultValue = displayOnUiDefaultValue;
            IsDisplayOnUiReadonly = isDisplayOnUiReadonly;
            HideDisplayOnUiSetting = hideDisplayOnUiSetting;
            DisplayOnPdfDefaultValue = displayOnPdfDefaultValue;
            IsDisplayOnPdfReadonly = isDisplayOnPdfReadonly;
            HideDisplayOnPdfSetting = hideDisplayOnPdfSetting;
            PutCustomFieldAfterValue = putCustomFieldAfterValue;
            IsPutCustomFieldAfterReadonly = isPutCustomFieldAfterReadonly;
            LockedValue = lockedValue;
            IsRequired = isRequired;
            IsRequiredReadonly = isRequiredReadonly;
            DisplayOnExcel = displayOnExcel;
            DisplayOnExcelReadonly = displayOnExcelReadonly;
            HideIsRequiredSetting = hideIsRequiredSetting;
            HideOnSpecificCase = hideOnSpecificCase;
            DisplayHideOnSpecificCaseSetting = displayHideOnSpecificCaseSetting;
            HideOnSpecificCaseSettingReadonly = hideOnSpecificCaseSettingReadonly;
            TabType = tabType;
            SortByDefaultOnPdf = sortByDefaultOnPdf;
            InterferenceSupport = interferenceSupport;
        }

        public bool IsDisplayNameReadonly { get; set; }
        public bool InterferenceSupport { get; set; }
        public bool DisplayOnUiDefaultValue { get; set; }
        public bool IsDisplayOnUiReadonly { get; set; }
        public bool HideDisplayOnUiSetting { get; set; }
        public bool DisplayOnPdfDefaultValue { get; set; }
        public bool IsDisplayOnPdfReadonly { get; set; }
        public bool HideDisplayOnPdfSetting { get; set; }
        public bool PutCustomFieldAfterValue { get; set; }
        public bool IsPutCustomFieldAfterReadonly { get; set; }
        public bool LockedValue { get; set; }
        public bool IsRequired { get; set; }
        public bool IsRequiredReadonly { get; set; }
        /// <summary>
        /// Excel display has only a value and a readonly flag, with a false default and no hide
        /// flag, unlike UI and PDF.
        /// </summary>
        public bool DisplayOnExcel { get; set; }
        public bool DisplayOnExcelReadonly { get; set; }
        public bool HideIsRequiredSetting { get; set; }
        public bool HideOnSpecificCase { get; set; }
        public bool DisplayHideOnSpecificCaseSetting { get; set; }
        public bool HideOnSpecificCaseSettingReadonly { get; set; }
        public FormBuilderTabType TabType { get; set; }
        public bool SortByDefaultOnPdf { get; set; }
    }
}
