/*
 * Carries a batch of serial number catalog rows read from Excel, together with the entity they are
 * saved under.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ExcelModels;

namespace OMS.Models.Shared.Item.Item.LotSerial;

public class SerialCatalogBulkSaveDto
{
    public SerialCatalogBulkSaveDto()
    {
        // Starts with an empty list, so rows can be added without a null check.
        Items = new List<SerialNumberCatalogExcelInfo>();
    }

    public NameDto Entity { get; set; }

    public IList<SerialNumberCatalogExcelInfo> Items { get; set; }
}
