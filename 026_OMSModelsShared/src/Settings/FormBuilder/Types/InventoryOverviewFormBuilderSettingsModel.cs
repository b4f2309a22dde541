using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FormBuilder;

namespace OMS.Models.Shared.Settings.FormBuilder.Types
{
    /// <summary>
    /// Resolves the effective category sort mode from <see cref="InventoryOverviewFormBuilderSettingsModel.ExportCategorySortMode"/>.
    /// When unset or any other value, <see cref="InventoryOverviewCategorySortMode.DocOrder"/> is used.
    /// </summary>
    public static class InventoryOverviewCategorySortModeResolver
    {
        public static InventoryOverviewCategorySortMode Resolve(InventoryOverviewFormBuilderSettingsModel model)
        {
            // A null model or a null or unknown mode falls through to DocOrder.
            if (model?.ExportCategorySortMode == InventoryOverviewCategorySortMode.ExportGridAlpha)
            {
                return InventoryOverviewCategorySortMode.ExportGridAlpha;
            }

            return InventoryOverviewCategorySortMode.DocOrder;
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
            if (model?.QuantityMode == InventoryOverviewQuantityMode.OfferedOnly
                || model?.QuantityMode == InventoryOverviewQuantityMode.AvailableWithSuggested)
            {
                // Value is safe here: either comparison can only be true when model is non-null
                // and QuantityMode has a value.
                return model.QuantityMode.Value;
            }

            var available = model?.OfferedQuantity?.DisplayOnUi == true;
            var suggested = model?.SuggestQty?.DisplayOnUi == true;

            // Suggested mode is chosen only when suggested is shown and offered is hidden; both
            // shown, neither shown, or a null model all give OfferedOnly.
            if (suggested && !available)
            {
                return InventoryOverviewQuantityMode.AvailableWithSuggested;
            }

            return InventoryOverviewQuantityMode.OfferedOnly;
        }
    }
}
