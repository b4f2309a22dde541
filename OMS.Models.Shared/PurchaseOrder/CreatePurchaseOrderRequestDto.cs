/*
 * Holds the input for creating a purchase order as a plain data object with no logic: item,
 * quantity, warehouse, unit of measure and date, a list of per-date quantity splits, and item,
 * vendor, bin and expiry details. SplitDates has no initializer, so it is null unless a caller
 * assigns a list.
 */
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PurchaseOrder;

/// <summary>
/// Request to create a purchase order, optionally split over several dates.
/// </summary>
public class CreatePurchaseOrderRequestDto
{
    /// <summary>
    /// Nullable fields stay null when omitted, so a missing value can be told apart from zero.
    /// </summary>
    public long? ItemId { get; set; }
    public decimal? Qty { get; set; }
    public long? WarehouseId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public DateTime? Date { get; set; }

    /// <summary>
    /// Each split suggests a quantity for its own date.
    /// </summary>
    public IList<SuggestQtySplitDatesModel> SplitDates { get; set; }

    public long? PurchaseOrderRequestId { get; set; }
    public string ContractCode { get; set; }
    /// <summary>
    /// This and the other non-nullable quantities below read as 0 when omitted, which cannot be
    /// told apart from an explicit zero.
    /// </summary>
    public decimal RequestQty { get; set; }
    public decimal FulfilledQty { get; set; }
    public long? VendorId { get; set; }
    public decimal CheckedQty { get; set; }
    public decimal QtyOnHand { get; set; }
    public decimal QtyAvailableWithUoMBinOnly { get; set; }
    public decimal? BinQuota { get; set; }
    public long? DestinationStorageBinId { get; set; }
    public DateTime? EffectiveDate { get; set; }
    public DateTime? ExpiredDate { get; set; }
    public string Notes { get; set; }
    public string MfgCode { get; set; }
    public string PartNumber { get; set; }
    public long? ConditionCodeId { get; set; }
    public long? DateCodeTypeId { get; set; }
    public int? ExpirationInDay { get; set; }
    /// <summary>
    /// IsTrace is false unless a caller sets it.
    /// </summary>
    public bool IsTrace { get; set; }
    public long? WarehouseDefaultUomId { get; set; }
    public decimal? WarehouseDefaultUomConvertValue { get; set; }
    public string PackagingCode { get; set; }
    public string ExpiredDateInfo { get; set; }
    public long? ExpiredDateInfoId { get; set; }
    public string LotCode { get; set; }
    public string BinNumber { get; set; }
}

/// <summary>
/// An unset Date here becomes DateTime.MinValue rather than null, and an unset SuggestQty becomes
/// 0.
/// </summary>
public class SuggestQtySplitDatesModel
{
    public decimal SuggestQty { get; set; }
    public DateTime Date { get; set; }
}
