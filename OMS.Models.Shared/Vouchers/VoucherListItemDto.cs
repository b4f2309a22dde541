/*
 * List row for a voucher, with warehouse, customer name, amounts and creation and expiry dates.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Models;
using System;

namespace OMS.Models.Shared.Vouchers;

public class VoucherListItemDto : NumberDto, IBaseListItemModel, IIdModel
{
    /// <summary>
    /// Hidden from JSON, so only the Warehouse object is serialized.
    /// </summary>
    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public WarehouseDto Warehouse { get; set; }

    /// <summary>
    /// Amount, OpenAmount and OpenBalance are separate nullable values; this class derives none
    /// from another.
    /// </summary>
    public decimal? Amount { get; set; }
    public decimal? OpenAmount { get; set; }
    public decimal? OpenBalance { get; set; }
    public DateTime CreateDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }
}
