using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Shared.Common.Enums;
using Xunit;

namespace OMS.Tests.Models;

/// <summary>
/// How the inventory overview sheet picks its quantity mode from stored form settings.
/// </summary>
public class InventoryOverviewSettingsTests
{
    [Theory]
    // An explicit mode wins over the column flags.
    [InlineData(InventoryOverviewQuantityMode.SuggestedQuantity, true, false, InventoryOverviewQuantityMode.SuggestedQuantity)]
    [InlineData(InventoryOverviewQuantityMode.OfferedQuantity, false, true, InventoryOverviewQuantityMode.OfferedQuantity)]
    // Older sheets without a mode: suggested only when the suggest column is shown and offered is hidden.
    [InlineData(null, false, true, InventoryOverviewQuantityMode.SuggestedQuantity)]
    [InlineData(null, true, true, InventoryOverviewQuantityMode.OfferedQuantity)]
    [InlineData(null, false, false, InventoryOverviewQuantityMode.OfferedQuantity)]
    public void QuantityMode_ExplicitValueElseDerivedFromColumns(InventoryOverviewQuantityMode? stored, bool offeredShown, bool suggestShown, InventoryOverviewQuantityMode expected)
    {
        var model = new InventoryOverviewFormBuilderSettingsModel
        {
            QuantityMode = stored,
            OfferedQuantity = new FormBuilderSettingsItemModel { DisplayOnUi = offeredShown },
            SuggestQty = new FormBuilderSettingsItemModel { DisplayOnUi = suggestShown }
        };

        Assert.Equal(expected, InventoryOverviewQuantityModeResolver.Resolve(model));
    }
}
