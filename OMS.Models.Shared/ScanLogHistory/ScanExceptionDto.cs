using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.ScanLogHistory;

/// <summary>
/// A stored scan log as read back, including resolved display data such as names, location and
/// item.
/// </summary>
public class ScanExceptionDto : Base.NameDto, IContainsCustomDictionary, IIdModel
{
	public ScanExceptionDto()
	{
	}

	/// <summary>
	/// A log that records an exception with the given text.
	/// </summary>
	public ScanExceptionDto(string exceptionLog)
	{
		ExceptionLog = exceptionLog;
	}

	/// <summary>
	/// When log was created
	/// </summary>
	public DateTime CreateDate { get; set; }
	
	public long? ItemId { get; set; }
	
	/// <summary>
	/// Id of the entity, for which exception was being logged
	/// </summary>
	public long? EntityId { get; set; }
	
	/// <summary>
	/// Entity Type in <see cref="EntityId"/>
	/// </summary>
	public BusinessObjectType EntityType { get; set; }
	
	/// <summary>
	/// Item in Exception log
	/// </summary>
	public SellingItemModel Item { get; set; }

	/// <summary>
	/// Item in Exception log
	/// </summary>
	public string ItemDescription { get; set; }

	/// <summary>
	/// Unit of Measure (Receiving?)
	/// </summary>
	public string UnitOfMeasure { get; set; }

	/// <summary>
	/// Whatever is scanned - I have zero corresponding Qty, 0 or something else = Not OK
	/// </summary>
	public decimal ScannedQty { get; set; }

	/// <summary>
	/// Units per case, as in SaveScanLogContract.
	/// </summary>
	public decimal? CasePack { get; set; }

	/// <summary>
	/// Qty Case Pack = QtyCasePack
	/// </summary>
	public decimal? QtyCasePack { get; set; }

	/// <summary>
	/// Pieces contained in one unit.
	/// </summary>
	public decimal? PiecesPerUnit { get; set; }

	/// <summary>
	/// Receiving
	/// </summary>
	public decimal? CasePerPallet { get; set; }

	/// <summary>
	/// Palletization / Depalletiaztion / Batching / Manufacturing
	/// </summary>
	public decimal? NumberOfPallets { get; set; }

	/// <summary>
	/// Total Units : Palletization / Depalletiaztion / Manufacturing
	/// </summary>
	public decimal TotalUnits { get; set; }

	/// <summary>
	/// Loose (whole) pieces :) / Loose Qty (Loose)
	/// </summary>
	public decimal? LooseQty { get; set; }
	
	/// <summary>
	/// Selected Inventory Location
	/// </summary>
	public long? LocationId { get; set; }
	
	/// <inheritdoc cref="LocationId"/>
	public InventoryLocationDto Location { get; set; }

	/// <summary>
	/// What was scanned :) (never know?)
	/// </summary>
	public string SearchTerm { get; set; }

	/// <summary>
	/// Log for whatever resason (we're logging all scanned plus 1 fail attempt to get data :))
	/// </summary>
	public string ExceptionLog { get; set; }
	
	/// <summary>
	/// Extra log text alongside ExceptionLog.
	/// </summary>
	public string SecondaryLog { get; set; }

	public long? ImageId { get; set; }

	public ScanLogType Type { get; set; }
	
	/// <summary>
	/// Status and ActionType record the outcome. The save contract names the latter Action.
	/// </summary>
	public ScanLogExceptionStatus Status { get; set; }

	public ScanLogActionType ActionType { get; set; }

	/// <summary>
	/// Display name of the user who made the scan.
	/// </summary>
	public string User { get; set; }
	 
	public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }

	//CustomDictionaries

	public long? PalletId { get; set; }
	/// <summary>
	/// PalletName and PalletToName are the display names for PalletId and PalletToId.
	/// </summary>
	public string PalletName { get; set; }
	
	public long? PalletToId { get; set; }
	public string PalletToName { get; set; }
	
	/// <summary>
	/// Item attributes captured with the log. Dimensions and weight are null when not known.
	/// </summary>
	public string ManufacturerPartNumber { get; set; }
	
	public decimal? Length { get; set; }
	
	public decimal? Width { get; set; }
	
	public decimal? Height { get; set; }
	
	public decimal? ItemWeight { get; set; }
	
	public string LotNumber { get; set; }
	/// <summary>
	/// Null unless the item tracks lots, serials or expiry.
	/// </summary>
	public string SerialNumber { get; set; }
	public DateTime? ExpirationDate { get; set; }

	/// <summary>
	/// The id of the scan exception (the log's Id).
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public long? ScanExceptionId => Id;

	/// <summary>
	/// The item receipt line the log was received on (an OMS.Domain item receipt line model),
	/// kept on the client only.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public object ItemReceipt { get; set; }
}
