/*
 * Lists one bill that touches an item: date, number, vendor name, bill type enum, a separate type
 * string and the amount.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Bill;

namespace OMS.Models.Shared.Item.Item;

public class ItemBillDto : BaseDto
{
    public DateTime BillDate { get; set; }

    public string? BillNumber { get; set; }

    public string VendorName { get; set; }

    public BillType BillType { get; set; }

    public string? Type { get; set; }

    public decimal Amount { get; set; }

    /// <summary>
    /// Newtonsoft skips ItemId when writing and reading JSON, so it is not sent over JSON.
    /// </summary>
    [JsonIgnore]
    public long ItemId { get; set; }
}
