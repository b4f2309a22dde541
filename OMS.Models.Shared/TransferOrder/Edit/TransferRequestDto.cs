/*
 * Edit view of a transfer request line with the item and unit as nested DTOs, available, original
 * and current quantities, and optional links to an item receipt line or a production request.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.TransferOrder.Edit;

public class TransferRequestDto :BaseDto, IUnitOfMeasured
{
    /// <summary>
    /// Every instance, including one built by deserialization, gets a fresh Identifier, which a
    /// JSON value then overwrites if present.
    /// </summary>
    public TransferRequestDto()
    {
        Identifier = Guid.NewGuid();
    }

    public Guid Identifier { get; set; }
    public DateTime? ReceiveDate { get; set; }
    [JsonIgnore]
    public long? ItemId { get; set; }
    public SellingItemModel Item { get; set; }
    public decimal AvailableQty { get; set; }
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public decimal? OriginalQty { get; set; }
    public decimal? Qty { get; set; }

    /// <summary>
    /// JsonIgnore, so it is dropped on any JSON round trip and resets to false.
    /// </summary>
    [JsonIgnore]
    public bool CreatePurchaseOrderRequest { get; set; }

    public long? ItemReceiptItemId { get; set; }
    public long? ProductionRequestId { get; set; }
}
