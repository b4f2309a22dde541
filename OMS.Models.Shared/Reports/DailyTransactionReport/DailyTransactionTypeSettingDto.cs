/*
 * A setting that ties an item, warehouse, customer, item class or chart of accounts to a
 * DailyTransactionType and CustomerType. Each reference pairs an id hidden from JSON with a
 * serialized object, so JSON carries only the objects. After a JSON round trip the ids are empty
 * unless they are filled in again from the objects.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums.Reports;

namespace OMS.Models.Shared.Reports.DailyTransactionReport;

public class DailyTransactionTypeSettingDto : BaseDto
{
    /// <summary>
    /// Kept out of JSON; the Item object below is what gets serialized.
    /// </summary>
    [JsonIgnore]
    public long? ItemId { get; set; }
    public SellingItemModel Item { get; set; }

    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public NameDto Warehouse { get; set; }

    [JsonIgnore]
    public long? CustomerId { get; set; }
    public CustomerShortDto Customer { get; set; }

    [JsonIgnore]
    public long? ItemClassId { get; set; }
    public ItemClassDto ItemClass { get; set; }

    [JsonIgnore]
    public long? ChartOfAccountId { get; set; }
    public NameDto ChartOfAccount { get; set; }
    public DailyTransactionType TransactionType { get; set; }
    public CustomerType CustomerType { get; set; }
}
