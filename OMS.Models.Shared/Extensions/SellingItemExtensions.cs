/*
 * Decides whether a selling item is serial-tracked, is lot-numbered or needs lot expiration dates
 * by combining the item's own flags with company-wide settings. The serial and lot checks return
 * false for any item type that IsInventoryOrAssembly rejects. The expiration check does not look
 * at the item type.
 */
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Extensions;

public static class SellingItemExtensions
{
    public static bool GetTrackable(this SellingItemAdditionalInfoModel item, CompanySettingsDto settings)
    {
       return GetTrackable(item.ItemType, item.Trackable, settings);
    }

    /// <summary>
    /// The "all items" setting wins over the item flag. With only the "some items" setting on, the
    /// item's own trackable flag decides. With neither on, the result is false.
    /// </summary>
    public static bool GetTrackable(ItemType type, bool trackable, CompanySettingsDto settings)
    {
        if (!type.IsInventoryOrAssembly())
        {
            return false;
        }
        if (!settings.EnableSerializedNumberForSomeInventoryItems && !settings.EnableSerializedNumberForAllInventoryItems)
        {
            return false;
        }

        if (settings.EnableSerializedNumberForAllInventoryItems)
        {
            return true;
        }

        if (settings.EnableSerializedNumberForSomeInventoryItems)
        {
            return trackable;
        }

        return false;
    }

    public static bool GetLotNumberedItem(this SellingItemAdditionalInfoModel item, CompanySettingsDto settings)
    {
        if (!item.ItemType.IsInventoryOrAssembly())
        {
            return false;
        }

        if (!settings.EnableLotNumberForSomeInventoryItems)
        {
            return false;
        }

        // This line is reached only when the lot setting is on, so the result equals
        // item.LotNumberedItem.
        return settings.EnableLotNumberForSomeInventoryItems && item.LotNumberedItem;
    }

    public static bool GetLotNumberedExpirationDateItem(this SellingItemAdditionalInfoModel item,
        CompanySettingsDto settings)
    {
        if (!settings.EnableExpirationDateForLotNumberedItems)
        {
            return false;
        }

        if (!settings.EnableLotNumberForSomeInventoryItems)
        {
            return false;
        }

        // Both the expiration setting and the lot setting must be on before the item's own flag
        // counts.
        return item.LotNumberedExpirationDateItem;
    }
}
