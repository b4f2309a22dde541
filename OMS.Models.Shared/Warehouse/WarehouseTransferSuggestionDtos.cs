using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Warehouse;

/// <summary>
/// A part of a suggested quantity packed in one carton type.
/// </summary>
public class WarehouseTransferCartonQtyDto
{
    public NameDto Carton { get; set; }
    public decimal Qty { get; set; }
}

/// <summary>
/// A suggested line as a purchase order line: item, quantity and unit of measure.
/// </summary>
public class WarehouseTransferPoResponseDto
{
    public long ItemId { get; set; }
    public decimal Qty { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
}

/// <summary>
/// The purchase request line a suggestion comes from.
/// </summary>
public class WarehouseTransferLineItemDto
{
    public long? Id { get; set; }
    public string ContractCode { get; set; }
    public decimal OrderQty { get; set; }
    public decimal FomulaFulfilledQty { get; set; }
    public DateTime? EffectiveDate { get; set; }
    public DateTime? ExpiredDate { get; set; }
    public long? WarehouseDefaultUOMId { get; set; }
    public decimal? WarehouseDefaultUomConvertValue { get; set; }
    public string ExpDateInfo { get; set; }
    public long? ExpDateInfoId { get; set; }
}

/// <summary>
/// The item of a suggestion as its item master describes it.
/// </summary>
public class WarehouseTransferItemInfoDto
{
    public long ItemMasterId { get; set; }
    public NameDescriptionDto PartNumber { get; set; }
    public WarehouseTransferItemMasterDto ItemMaster { get; set; }
    public long? DateCodeTypeId { get; set; }
}

public class WarehouseTransferItemMasterDto
{
    public NameDto Condition { get; set; }
}

public class WarehouseTransferManufacturerDto : NameDto
{
    public string Code { get; set; }
}

/// <summary>
/// Notes and handling flags of a suggested line.
/// </summary>
public class WarehouseTransferAdditionalInfoDto
{
    public string Note { get; set; }
    public bool? IsTrace { get; set; }
    public string PackagingCode { get; set; }
}
