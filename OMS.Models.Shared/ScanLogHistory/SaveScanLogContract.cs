using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.ScanLogHistory;

/// <summary>
/// Payload for saving one scan log. Most fields are nullable because each ScanLogType uses only
/// some of them.
/// </summary>
public class SaveScanLogContract : Base.BaseDto, IContainsCustomDictionary, IIdModel
{
	public long? ItemId { get; set; }
	
	/// <summary>
	/// True id, receipt item, pick item, return item, whatever
	/// </summary>
	public long? EntityId { get; set; }

	/// <summary>
	/// Read together with OrderType. The id alone does not say which table it refers to.
	/// </summary>
	public long? OrderId { get; set; }

	public BusinessObjectType OrderType { get; set; }
	
	public BusinessObjectType EntityType { get; set; }

	/// <summary>
	/// Whatever is scanned - I don't have the corresponding Qty, 0 or something else = Not OK
	/// </summary>
	public decimal? ScannedQty { get; set; }

	/// <summary>
	/// Units per case. It is used with QtyCasePack when counting cases.
	/// </summary>
	public decimal? CasePack { get; set; }

	/// <summary>
	/// QtyCasePack = QtyCasePack means QtyCasePack = CasePack
	/// </summary>
	public decimal? QtyCasePack { get; set; }

	/// <summary>
	/// For receiving log
	/// </summary>
	public decimal? CasePerPallet { get; set; }

	/// <summary>
	/// For palletization / depalletization logs
	/// </summary>
	public decimal? NumberOfPallets { get; set; }

	/// <summary>
	/// What was scanned :) (never know?)
	/// </summary>
	public string SearchTerm { get; set; }

	/// <summary>
	/// Main log text. SecondaryLog carries additional text.
	/// </summary>
	public string ExceptionLog { get; set; }
	
	public string SecondaryLog { get; set; }

	public long? ImageId { get; set; }
	
	/// <summary>
	/// Loose Qty(Loose)
	/// </summary>
	public decimal? LooseQty { get; set; }
	
	/// <summary>
	/// Sets inventory location as default for item => All other location will be unset as default
	/// </summary>
	public bool SetAsDefaultLocation { get; set; }

	/// <summary>
	/// <see cref="Catalog.Options.DefaultItem"/>.<see cref="PackSizeExceptionCatalogDto.PackSizeId" />
	/// </summary>
	public long? UnitOfMeasureId { get; set; }
	
	/// <summary>
	/// Qty Case Pack (ECM)
	/// UPC or UPC/QTY
	/// </summary>
	public ScanLogType Type { get; set; }
	
	/// <summary>
	/// Status and Action together describe the outcome of the scan.
	/// </summary>
	public ScanLogExceptionStatus Status { get; set; }

	public ScanLogActionType Action { get; set; }
	
	
	//CustomDictionaries
	
	public long? InventoryLocationId { get; set; }
	/// <summary>
	/// Source pallet. PalletToId is the target pallet when stock moves between pallets.
	/// </summary>
	public long? PalletId { get; set; }
	public long? PalletToId { get; set; }
	
	public string LotNumber { get; set; }
	/// <summary>
	/// Lot, serial and expiry apply only to items that track them and are otherwise null.
	/// </summary>
	public string SerialNumber { get; set; }
	public DateTime? ExpirationDate { get; set; }
	
	public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
}
