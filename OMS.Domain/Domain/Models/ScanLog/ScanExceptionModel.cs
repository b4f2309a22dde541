/*
 * Describes one scan exception and keeps its list of log entries (Logs) in step with it. The
 * setters of ItemId, Item, Type, Status and ActionType store the value in a backing field and then
 * write the same value into every entry of Logs. After any such assignment, the exception and its
 * current logs therefore agree on these five values. The other properties, such as quantities,
 * location, pallet, lot and serial data, are plain storage. Pallet and PalletTo are read-only
 * views built from the pallet id and name pairs.
 */
using MoreLinq;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;
using System;
using System.Collections.Generic;

namespace OMS.Domain.Models.ScanLog;

public class ScanExceptionModel
{
    private ScanLogExceptionStatus _status;
    private ScanLogType _type;
    private ScanLogActionType _actionType;
    private long? _itemId;
    private SellingItemModel _item;

    /// <summary>
    /// The key under which a scan exception records what its barcode was searched as (for example
    /// the ids of the pallets it matched).
    /// </summary>
    public const string ObjectTypeSearchedByBarcode = "ObjectTypeSearchedByBarcode";

    public IList<long> Ids { get; set; }
    public DateTime CreateDate { get; set; }
    /// <summary>
    /// Logs has no initializer, so it must hold a list before this or any other syncing setter is
    /// called, or ForEach runs on null. In an object initializer, which assigns in written order,
    /// Logs must come before these properties. Only entries present at assignment time are updated,
    /// so logs added later keep their own values.
    /// </summary>
    public long? ItemId
    {
        get => _itemId;
        set
        {
            _itemId = value;
            Logs.ForEach(x => x.ItemId = value);
        }
    }
    public long? EntityId { get; set; }
    public BusinessObjectType EntityType { get; set; }

    /// <summary>
    /// Item.
    /// </summary>
    public SellingItemModel Item
    {
        get => _item;
        set
        {
            _item = value;
            Logs.ForEach(x => x.Item = value);
        }
    }
    public string ItemDescription { get; set; }
    public string UnitOfMeasure { get; set; }

    /// <summary>
    /// Requested qty to scan.
    /// </summary>
    public decimal ScannedQty { get; set; }

    /// <summary>
    /// Case Pack.
    /// </summary>
    public decimal? CasePack { get; set; }
    public decimal? QtyCasePack { get; set; }
    /// <summary>
    /// Pieces Per Unit.
    /// </summary>
    public decimal? PiecesPerUnit { get; set; }
    public decimal? CasePerPallet { get; set; }
    /// <summary>
    /// Number Of Pallets.
    /// </summary>
    public decimal? NumberOfPallets { get; set; }
    public decimal TotalUnits { get; set; }

    /// <summary>
    /// Loose qty.
    /// </summary>
    public decimal? LooseQty { get; set; }

    /// <summary>
    /// Single location of item.
    /// </summary>
    public long? LocationId { get; set; }
    public InventoryLocationDto Location { get; set; }

    /// <summary>
    /// Code or name of the item.
    /// Can be the saleorder number.
    /// </summary>
    public string SearchTerm { get; set; }

    /// <summary>
    /// Explanation of exception.
    /// </summary>
    public string ExceptionLog { get; set; }
    /// <summary>
    /// More information about exception.
    /// </summary>
    public string SecondaryLog { get; set; }

    public long? ImageId { get; set; }

    public ScanLogType Type
    {
        get => _type;
        set
        {
            _type = value;
            Logs.ForEach(l => l.Type = value);
        }
    }

    public ScanLogExceptionStatus Status
    {
        get => _status;
        set
        {
            _status = value;
            Logs.ForEach(l => l.Status = value);
        }
    }
    public ScanLogActionType ActionType
    {
        get => _actionType;
        set
        {
            _actionType = value;
            Logs.ForEach(l => l.ActionType = value);
        }
    }

    public string User { get; set; }

    public long? PalletId { get; set; }

    public string PalletName { get; set; }

    public long? PalletToId { get; set; }

    /// <summary>
    /// Returns a pair only when both parts are present. PalletId 5 with PalletName "A" gives
    /// NameDto(5, "A"), while an id with a null or empty name, or a name without an id, gives null.
    /// A new instance is built on each read.
    /// </summary>
    public NameDto Pallet
    {
        get
        {
            if (PalletId.HasValue && !string.IsNullOrEmpty(PalletName))
            {
                return new NameDto(PalletId, PalletName);
            }

            return null;
        }
    }

    /// <summary>
    /// Same rule for the destination pallet, built from PalletToId and PalletToName.
    /// </summary>
    public NameDto PalletTo
    {
        get
        {
            if (PalletToId.HasValue && !string.IsNullOrEmpty(PalletToName))
            {
                return new NameDto(PalletToId, PalletToName);
            }

            return null;
        }
    }

    public string PalletToName { get; set; }

    public string ManufacturerPartNumber { get; set; }
    public decimal? Length { get; set; }
    public decimal? Width { get; set; }
    public decimal? Height { get; set; }
    public decimal? ItemWeight { get; set; }

    public string LotNumber { get; set; }

    public IList<string> SerialNumbers { get; set; }

    public DateTime? ExpirationDate { get; set; }

    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    /// <summary>
    /// Entries kept in step by the setters above. Replacing this list does not copy the current
    /// values into the new entries.
    /// </summary>
    public IList<ScanExceptionDto> Logs { get; set; }
}
