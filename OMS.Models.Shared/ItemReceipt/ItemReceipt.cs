using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Comparer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.ItemReceipt;

/// <summary>
/// Receipt row for list views; the search text is matched against its number or barcode.
/// </summary>
public class ItemReceiptListItemDto : BaseDto, IBrandRelation, ICategoryRelation, ISearchComparable
{
    public string Number { get; set; }
    public string Barcode { get; set; }
    public decimal Total { get; set; }
    /// <summary>
    /// For Filtering
    /// </summary>
    public long? VendorId { get; set; }
    public string VendorName { get; set; }
    /// <summary>
    /// Actual ReceiptReturn Date
    /// </summary>
    public DateTime? ReceiptReturnDate { get; set; }
    public ItemReceiptStatus Status { get; set; }
    /// <summary>
    /// For Filtering
    /// </summary>
    public long? WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public IList<NameDto> PurchaseOrders { get; set; }
    public IList<NameDto> ShipOrders { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public string ReferenceNumber { get; set; }
    public string ContainerNumber { get; set; }
    public string TruckingInfo { get; set; }
    /// <summary>
    /// Estimated Delivery Date
    /// </summary>
    public DateTime? DeliveryDate { get; set; }

    /// <summary>
    /// For Filtering
    /// </summary>
    public DateTime? DeliveryDateFrom { get; set; }

    /// <summary>
    /// For Filtering
    /// </summary>
    public DateTime? DeliveryDateTo { get; set; }
    public CostChangeIndicator CostChangeIndicator { get; set; }

    /// <summary>
    /// Needed for Mapping
    /// </summary>
    [JsonIgnore]
    public string VendorPONumbersString { get; set; }
    public IList<NameDto> VendorPONumbers { get; set; }
    public IList<NameDto> TransferOrders { get; set; }

    /// <summary>
    /// Rebuilds VendorPONumbers from the semicolon-separated VendorPONumbersString. The list is
    /// always replaced, so it is empty, never null, when the string is null or empty.
    /// </summary>
    public void MapVendorPONumbers()
    {
        VendorPONumbers = new List<NameDto>();
        if (string.IsNullOrEmpty(VendorPONumbersString))
        {
            return;
        }
        // Split keeps empty entries, so "A;;B" gives three names, the middle one empty, and a
        // trailing ';' adds an empty name at the end.
        foreach (var number in VendorPONumbersString.Split(';').ToList())
        {
            VendorPONumbers.Add(new NameDto
            {
                Name = number
            });
        }
    }

    /// <summary>
    /// Exact match only, ignoring case under the invariant culture; an empty or null search matches
    /// every row.
    /// </summary>
    public bool Compare(string search)
    {
        if (string.IsNullOrEmpty(search)) return true;

        // A null Number or Barcode does not match.
        var numberCompared = string.Equals(Number, search, StringComparison.InvariantCultureIgnoreCase);
        var barcodeCompared = string.Equals(Barcode, search, StringComparison.InvariantCultureIgnoreCase);

        return numberCompared || barcodeCompared;
    }
}

public class ItemReceiptReceivedOrderDto
{
    public long ShipOrderId { get; set; }
    public string ShipOrderNumber { get; set; }
    public long SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }
    public string CustomerName { get; set; }
    public decimal Qty { get; set; }
}

public class ItemReceiptRelatedDocumentDto : NameDto, IItemWithLineItemStatus
{
    public int? LineItemStatus { get; set; }
    public DateTime? Date { get; set; }
    public bool CanView { get; set; }
    public string WarningMessage { get; set; }
    public string StatusValue { get; set; }
    public string StatusColor { get; set; }
}

/// <summary>
/// One scan against an item receipt; only ItemReceiptId is required, and every other value may be
/// absent.
/// </summary>
public class ItemReceiptScanContract : Models.Shared.CartonCBMRules.Interfaces.IScanCartonCaseRule
{
    public long? Id { get; set; }
    public long ItemReceiptId { get; set; }
    public long? ItemReceiptItemId { get; set; }
    public long? InventoryLocationId { get; set; }
    public long? PalletId { get; set; }
    public long? ItemId { get; set; }
    public decimal? ScannedQty { get; set; }
    public decimal? QtyCasePack { get; set; }
    public decimal? PiecesPerUnit { get; set; }
    public decimal? CasePack { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public string SearchTerm { get; set; }
    public string ExceptionLog { get; set; }
    public string SecondaryLog { get; set; }
    public bool Processed { get; set; }
    public bool Exception { get; set; }
    public long? ImageId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public string ManufacturerPartNumber { get; set; }
    public decimal? Length { get; set; }
    public decimal? Width { get; set; }
    public decimal? Height { get; set; }

    // For CBM Logic
    public decimal? ItemWeight { get; set; }

}

/// <summary>
/// Lists start empty, so callers can add to them without a null check.
/// </summary>
public class ItemReceiptStatisticsModel
{
    public IList<ShortItemReceiptInfoDto> NewItemReceipts { get; set; } = new List<ShortItemReceiptInfoDto>();
    public IList<ShortItemReceiptInfoDto> ApprovedItemReceipts { get; set; } = new List<ShortItemReceiptInfoDto>();
    public IList<ShortItemReceiptInfoDto> DamageGoodsItemReceipts { get; set; } = new List<ShortItemReceiptInfoDto>();
    public DateTime? UpdateDate { get; set; }
    public DateTime? CreateDate { get; set; }
}

/// <summary>
/// Saves a single line item into the receipt given by ItemReceiptId.
/// </summary>
public class SaveItemReceiptItemContract
{
    public ItemReceiptItemContract ItemReceiptItem { get; set; }
    public long ItemReceiptId { get; set; }
}

public class SaveItemReceiptModel
{
    /// <summary>
    /// Info about Item Receipt
    /// </summary>
    public ItemReceiptContract ItemReceipt { get; set; }

    /// <summary>
    /// Item Receipt Items
    /// null or empty - not affect items
    /// not empty - clear/create new items
    /// </summary>
    public IList<ItemReceiptItemContract> Items { get; set; }

    /// <summary>
    /// true for not create Bill
    /// </summary>
    public bool NotCreateBill { get; set; }

    /// <summary>
    /// need create bill when create/update item receipt
    /// </summary>
    public bool NeedBill { get; set; }

    /// <summary>
    /// need draft pallet
    /// </summary>
    public bool IsDraft { get; set; }

    /// <summary>
    /// Save item receipt with "need attention" mode for "stock receipt unlisted product" and amend total
    /// </summary>
    public bool NeedSaveWithAttention { get; set; }

    /// <summary>
    /// Only relevant when NeedSaveWithAttention is set.
    /// </summary>
    public long? NotifyUserBecauseOfAttentionId { get; set; }

    /// <summary>
    /// Related ship order
    /// </summary>
    public long? ShipOrderId { get; set; }

    /// <summary>
    /// Actual vendor credit(s) that will be linked to the item receipt
    /// </summary>
    public IList<long> VendorCreditIds { get; set; }

    /// <summary>
    /// Actions on item receipt item
    /// </summary>
    public IList<ActionModel> Actions { get; set; }

    /// <summary>
    /// Creates transfer requests only with transfer order and related BP. Transfer request is calculatint with default settings - AllOrNothingInWarehouse
    /// </summary>
    public bool SkipCreateTransferRequests { get; set; }

    /// <summary>
    /// If flag is set to true - do not create work order item allocations automatically
    /// </summary>
    public bool DoNotAllocateByWorkOrder { get; set; }

    /// <summary>
    /// For Api
    /// </summary>
    public DateTime? ConfirmedReceiveDate { get; set; }
    public string ConfirmedExtraReceiptReason { get; set; }

    /// <summary>
    /// Not serialized, so it can be set only by server code and never arrives in a request body.
    /// </summary>
    [JsonIgnore]
    public bool SkipUserModifiedStamp { get; set; }
}

/// <summary>
/// Updates only payment term, reference number and addresses of an existing receipt.
/// </summary>
public class SaveShortItemReceiptModel : IdModel
{
    public long? PaymentTermId { get; set; }
    public string ReferenceNumber { get; set; }
    public List<OMS.Shared.Common.Models.Address.OrderAddressDto> OrderAddresses { get; set; }
}

public class ShortItemReceiptInfoDto : NameDto, INotificationInfoModel
{
    public string WarehouseName { get; set; }
    public DateTime UpdateDate { get; set; }
    /// <summary>
    /// The receipt's status.
    /// </summary>
    public OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptStatus Type { get; set; }
}

/// <summary>
/// Edits header data and line items of an existing receipt; Brands, Categories and Notes are sent
/// whole.
/// </summary>
public class UpdateItemReceiptModel
{
    public long ReceiptId { get; set; }
    public long VendorId { get; set; }
    public string ReferenceNumber { get; set; }

    public string TermsAndConditions { get; set; }

    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public List<ItemReceiptItemContract> ItemReceiptItemContracts { get; set; }
    public bool LinkItemsToVendor { get; set; }
}

/// <summary>
/// Applies a status change to a batch of scan exception logs, with flags that change how each log
/// is handled.
/// </summary>
public class UpdateScanLogStatusContract
{
    public IList<ScanLogHistory.ScanExceptionDto> Logs { get; set; }
    public bool OverrideItemDescription { get; set; }
    public bool SkipUnitOfMeasure { get; set; }

    /// <summary>
    /// Whether the logs' post dates are updated with the status.
    /// </summary>
    public bool IncludePostDateUpdate { get; set; } = true;

    /// <summary>
    /// Whether the server skips recalculating the quantities that depend on the logs.
    /// </summary>
    public bool SkipRecalculation { get; set; }
}
