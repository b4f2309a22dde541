namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// One picked line sent with a quick save of a pick order: the item, where it was taken from, the
/// barcode scanned and the quantities per unit of measure.
/// </summary>
public class PickOrderUpdateItemDto
{
    public long ItemId { get; set; }

    public long InventoryLocationId { get; set; }

    public decimal BaseQty { get; set; }

    public string? ScannedUpcCode { get; set; }

    public IList<PickOrderUomDto> Uoms { get; set; } = new List<PickOrderUomDto>();
}

/// <summary>
/// The quantity picked in one unit of measure, with its damage, expiry and catch-weight details.
/// </summary>
public class PickOrderUomDto
{
    public long Id { get; set; }

    public decimal Quantity { get; set; }

    public bool IsLiquor { get; set; }

    public bool OnStockAdjustment { get; set; }

    public bool LockDamages { get; set; }

    public bool LockExpire { get; set; }

    public bool Damages { get; set; }

    public bool CatchWeight { get; set; }

    public string? CatchWeightBaseUom { get; set; }

    public bool Expire { get; set; }

    public DateTime? ExpireDate { get; set; }

    public decimal DamagedQuantity { get; set; }

    public bool Picked { get; set; }
}

/// <summary>
/// The validation rules of an order that the server applies when it processes the order.
/// </summary>
public class OrderValidationRulesViewModel
{
}
