using OMS.Shared.Common.Enums.FormBuilder;

namespace OMS.Models.Shared.Settings.FormBuilder
{
    /// <summary>
    /// Settings shared by every configurable field. Nullable flags let "not set" be told apart from
    /// an explicit false, while plain bools default to false.
    /// </summary>
    public abstract class FormBuilderSettingsItemModelBase
    {
        public string DisplayName { get; set; }
        
        /// <summary>
        /// Should the user be allowed to edit the display name.
        /// </summary>
        public bool? IsDisplayNameReadonly { get; set; }
        
        public bool? HideDisplayOnUiSetting { get; set; }

        /// <summary>
        /// Null means no value was stored, which differs from false; readers must pick their own
        /// default for it.
        /// </summary>
        public bool? DisplayOnUi { get; set; }

        public bool? IsDisplayOnUiReadonly { get; set; }
        
        /// <summary>
        /// Nullable like DisplayOnUi, so an unset PDF flag stays distinct from a hidden one.
        /// </summary>
        public bool? DisplayOnPdf { get; set; }

        public bool? IsDisplayOnPdfReadonly { get; set; }
        
        public bool? HideDisplayOnPdfSetting { get; set; }

        /// <summary>
        /// Should the property bag item be displayed after the default system fields.
        /// </summary>
        public bool PutCustomFieldAfter { get; set; }

        /// <summary>
        /// Should the user be allowed to edit this property.
        /// </summary>
        public bool IsPutCustomFieldAfterReadonly { get; set; }

        /// <summary>
        /// Some custom fields will be read only due to some locked value, use this field to layout
        /// updates.
        /// </summary>
        public bool Locked { get; set; }

        public bool IsRequired { get; set; }

        public bool HideIsRequiredSetting { get; set; }

        /// <summary>
        /// Should the user be allowed to edit this field.
        /// </summary>
        public bool IsRequiredReadonly { get; set; }

        /// <summary>
        /// Plain bool, so a field with no stored Excel setting reads as not shown in Excel.
        /// </summary>
        public bool DisplayOnExcel { get; set; }

        public bool DisplayOnExcelReadonly { get; set; }
        
        /// <summary>
        /// This flag, its display switch and its read-only switch are separate nullables, each of
        /// which may be unset.
        /// </summary>
        public bool? HideOnSpecificCase { get; set; }

        public bool? DisplayHideOnSpecificCaseSetting { get; set; }

        public bool? HideOnSpecificCaseSettingReadonly { get; set; }
        
        public FormBuilderTabType TabType { get; set; }

        /// <summary>
        /// When true, property will be sorted by it's default value instead of custom value
        /// </summary>
        /// <remarks>
        /// Used with SortOnSubtotal, SortOnAccountCode, when true, 
        /// property will be sorted by it's default value instead of custom value
        /// </remarks>
        public bool SortByDefaultOnPdf { get; set; }
        
        /// <summary>
        /// True- the field will be displayed on Pdf even if will show only headers, doesn't matter if there's a values
        /// False- the field will be displayed on Pdf when has values
        /// </summary>
        public bool? ShowOnPdfEvenWhenEmpty { get; set; }
    }
}
