/*
 * Tabs for serial number search, with implicit values 0 and 1.
 */
namespace OMS.ViewModels.Item.LotSerial
{
    public enum SearchSerialNumberTab
    {
        InventorySerial,
        ArchiveSerial
    }
}
