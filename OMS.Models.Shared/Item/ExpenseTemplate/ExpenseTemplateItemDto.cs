/*
 * Describes one template line as a SellingItemModel plus a nullable quantity, and both key ids are
 * left out of JSON.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Models.Shared.Item.ExpenseTemplate;

public class ExpenseTemplateItemDto : BaseDto
{
    [JsonIgnore]
    public long? TemplateId { get; set; }

    [JsonIgnore]
    public long ItemId { get; set; }

    public SellingItemModel Item { get; set; }

    public decimal? Qty { get; set; }
}
