/*
 * Tabs of serial number search: current inventory serials or archived ones.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.Item.LotSerial;

public enum SearchSerialNumberTab
{
    InventorySerial = 0,
    ArchiveSerial = 1
}
