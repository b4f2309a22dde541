/*
 * Describes one catalog entry: a lot and serial number with the item's name, its description and
 * the owning entity.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Item.LotSerial;

public class SerialNumberCatalogDto
{
    public string LotNumber { get; set; }
    public string SerialNumber { get; set; }
    public string ItemName { get; set; }
    public string ItemDescription { get; set; }
    public NameDto Entity { get; set; }
}
