using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FormBuilder;

namespace OMS.Models.Shared.Settings.FormBuilder.Types
{
    /// <summary>
    /// Form settings of the inventory overview sheet: one item per column, the quantity mode, the
    /// export options and the export layout. A null flag means "not stored" and is read as enabled.
    /// </summary>
    public class InventoryOverviewFormBuilderSettingsModel : FormBuilderSettingsBaseModel
    {
        public FormBuilderSettingsItemModel Name { get; set; }

        public FormBuilderSettingsItemModel Description { get; set; }

        public FormBuilderSettingsItemModel CasePack { get; set; }

        public FormBuilderSettingsItemModel ExpirationDate { get; set; }

        public FormBuilderSettingsItemModel Lot { get; set; }

        public FormBuilderSettingsItemModel QuantityOnPo { get; set; }

        public FormBuilderSettingsItemModel TotalQuantity { get; set; }

        public FormBuilderSettingsItemModel OfferedQuantity { get; set; }

        public FormBuilderSettingsItemModel UnitPrice { get; set; }

        public FormBuilderSettingsItemModel CasePrice { get; set; }

        public FormBuilderSettingsItemModel UnitsAvailable { get; set; }

        public FormBuilderSettingsItemModel Margin { get; set; }

        public FormBuilderSettingsItemModel Available { get; set; }

        public FormBuilderSettingsItemModel InStock { get; set; }

        public FormBuilderSettingsItemModel MPNumber { get; set; }

        public FormBuilderSettingsItemModel UPC { get; set; }

        public FormBuilderSettingsItemModel Cost { get; set; }

        public FormBuilderSettingsItemModel DateCreated { get; set; }

        public FormBuilderSettingsItemModel LastReceivedOn { get; set; }

        public FormBuilderSettingsItemModel Category { get; set; }

        public FormBuilderSettingsItemModel Brand { get; set; }

        public FormBuilderSettingsItemModel SuggestQty { get; set; }

        public FormBuilderSettingsItemModel RatePerPiece { get; set; }

        public FormBuilderSettingsItemModel Rate { get; set; }

        public FormBuilderSettingsItemModel NetPercent { get; set; }

        public FormBuilderSettingsItemModel NetValue { get; set; }

        public FormBuilderSettingsItemModel TotalNetValue { get; set; }

        public InventoryOverviewQuantityMode? QuantityMode { get; set; }

        public bool? ExportExcelEnabled { get; set; }

        public bool? ExportExcelWithImagesEnabled { get; set; }

        public bool? ExportPdfEnabled { get; set; }

        public bool? ExportEmailEnabled { get; set; }

        public bool? ExportByBrandEnabled { get; set; }

        public bool? ExportByBrandWithImagesEnabled { get; set; }

        public string ExportTitle { get; set; }

        public bool? ShowCompanyLogo { get; set; }

        public bool? ShowRetailMsrp { get; set; }

        public bool? ShowPriceRate { get; set; }

        public bool? ShowLotExpirationDetails { get; set; }

        public bool? HighlightIncomingPoRows { get; set; }

        public InventoryOverviewCategorySortMode? ExportCategorySortMode { get; set; }
    }

    /// <summary>
    /// Resolves the effective category sort mode from <see cref="InventoryOverviewFormBuilderSettingsModel.ExportCategorySortMode"/>.
    /// When unset or any other value, <see cref="InventoryOverviewCategorySortMode.None"/> is used.
    /// </summary>
    public static class InventoryOverviewCategorySortModeResolver
    {
        public static InventoryOverviewCategorySortMode Resolve(InventoryOverviewFormBuilderSettingsModel model)
        {
            // A null model or a null or unknown mode falls through to None.
            if (model?.ExportCategorySortMode is InventoryOverviewCategorySortMode.Alphabetical or InventoryOverviewCategorySortMode.Priority)
            {
                return model.ExportCategorySortMode.Value;
            }

            return InventoryOverviewCategorySortMode.None;
        }
    }

    /// <summary>
    /// Resolves the effective quantity mode from <see cref="InventoryOverviewFormBuilderSettingsModel.QuantityMode"/>.
    /// Does not rely on <c>OfferedQuantity.DisplayOnUi</c> alone; explicit settings win.
    /// </summary>
    public static class InventoryOverviewQuantityModeResolver
    {
        public static InventoryOverviewQuantityMode Resolve(InventoryOverviewFormBuilderSettingsModel model)
        {
            // An explicit QuantityMode always wins over the DisplayOnUi flags below.
            if (model?.QuantityMode == InventoryOverviewQuantityMode.OfferedQuantity
                || model?.QuantityMode == InventoryOverviewQuantityMode.SuggestedQuantity)
            {
                // Value is safe here: either comparison can only be true when model is non-null
                // and QuantityMode has a value.
                return model.QuantityMode.Value;
            }

            var available = model?.OfferedQuantity?.DisplayOnUi == true;
            var suggested = model?.SuggestQty?.DisplayOnUi == true;

            // Suggested mode is chosen only when suggested is shown and offered is hidden; both
            // shown, neither shown, or a null model all give OfferedQuantity.
            if (suggested && !available)
            {
                return InventoryOverviewQuantityMode.SuggestedQuantity;
            }

            return InventoryOverviewQuantityMode.OfferedQuantity;
        }
    }
}
