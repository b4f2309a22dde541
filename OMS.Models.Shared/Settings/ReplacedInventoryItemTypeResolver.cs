/*
 * Turns the enabled vendor replace-on-sync entries into distinct integer item types; null
 * settings, a null list or no enabled entries all fall back to 1 and 5.
 */
namespace OMS.Models.Shared.Settings;

public class ReplacedInventoryItemTypeResolver
{
    public IList<int> GetReplacedItemTypes(CompanySettingsDto settings)
    {
        var configuredTypes = settings?
            .VendorReplaceOnSyncItemTypeSettings?
            .Where(setting => setting.Enabled)
            .Select(setting => (int)setting.ItemType)
            .Distinct()
            .ToList();

        return configuredTypes is { Count: > 0 }
            ? configuredTypes
            : new List<int> { 1, 5 };
    }
}
