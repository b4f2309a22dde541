/*
 * Tabs of the bulk order change screen, valued 0 to 2.
 */
namespace OMS.Models.Shared.Enums.BulkOrderChange;

public enum BulkOrderChangeTab
{
    BulkOrderChange,
    PurchasingCenter,
    BulkShipOrderChange
}
