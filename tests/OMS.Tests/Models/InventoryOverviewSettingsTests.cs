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
    [InlineData(InventoryOverviewQuantityMode.AvailableWithSuggested, true, false, InventoryOverviewQuantityMode.AvailableWithSuggested)]
    [InlineData(InventoryOverviewQuantityMode.OfferedOnly, false, true, InventoryOverviewQuantityMode.OfferedOnly)]
    // Older sheets without a mode: suggested only when the suggest column is shown and offered is hidden.
    [InlineData(null, false, true, InventoryOverviewQuantityMode.AvailableWithSuggested)]
    [InlineData(null, true, true, InventoryOverviewQuantityMode.OfferedOnly)]
    [InlineData(null, false, false, InventoryOverviewQuantityMode.OfferedOnly)]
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
