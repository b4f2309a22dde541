/*
 * Action log subtypes; None is 0 and the rest count up from 1 to 5.
 */
namespace OMS.Shared.Common.Enums.Logs
{
    public enum ActionLogSubType
    {
        None = 0,
        ItemInfo = 1,
        InventoryInfo,
        PrintLogs,
        RecordInventory,
        LocationTag
    }
}
