/*
 * Describes one inventory transaction for an item. It records who added and who used the stock,
 * the quantity with running totals before and after, flags for allocation, return, shipping and
 * negative stock, location, date, unit, damage details and cost figures. Damage grades arrive as a
 * comma-separated string and are split on first read.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item;

public class InventoryTransactionHistoryItemDto : BaseDto, IBaseListItemModel, IUomObject
{
    /// <summary>
    /// Caches the split grades; once it is filled it is returned as is, so later changes to
    /// GradeOfDamageStr are not reflected.
    /// </summary>
    private string[]? _gradeOfDamage;

    public long? ItemId { get; set; }

    public long? AddedById { get; set; }

    public string? AddedByNumber { get; set; }

    public long? UsedById { get; set; }

    public InventoryItemType UsedByType { get; set; }

    public string? UsedByNumber { get; set; }

    public InventoryAddedByType AddedByType { get; set; }

    public bool IsNegativeInventory { get; set; }

    public decimal Qty { get; set; }

    public decimal RunningQtyBefore { get; set; }

    public decimal RunningQtyAfter { get; set; }

    public bool IsAllocate { get; set; }

    public bool IsNegativeAllocated { get; set; }

    public bool IsReturn { get; set; }

    public bool IsShipped { get; set; }

    public TransactionType TransactionType { get; set; }

    public string? InventoryLocation { get; set; }

    public string? Store { get; set; }

    public DateTime Date { get; set; }

    public long? UnitOfMeasureId { get; set; }

    public string? UnitOfMeasureName { get; set; }

    public bool DamagedInReview { get; set; }

    public decimal DamagedQty { get; set; }

    public string? GradeOfDamageStr { get; set; }

    public string[]? GradeOfDamage
    {
        get
        {
            if (_gradeOfDamage == null && !string.IsNullOrEmpty(GradeOfDamageStr))
            {
                // For example, "A,,B" gives ["A", "B"]; spaces are kept, so "A, B" gives "A" and "
                // B". A null or empty string leaves the result null.
                _gradeOfDamage = GradeOfDamageStr.Split(new[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
            }

            return _gradeOfDamage;
        }
    }

    public string? UsedByName { get; set; }

    public decimal? Rate { get; set; }

    public decimal? Cogs { get; set; }

    public decimal? LandedCost { get; set; }

    /// <summary>
    /// A missing Rate or LandedCost counts as 0, so a Rate of 10 with no landed cost gives 10; Cogs
    /// is not part of the sum.
    /// </summary>
    public decimal? Total => Rate.GetValueOrDefault() + LandedCost.GetValueOrDefault();

    public string? AssignedTo { get; set; }

    public IList<NameDto> SltOrders { get; set; }

    public override string ToString()
    {
        return $"Qty: {Qty}, Add by: {AddedByNumber}, Used by: {UsedByNumber}";
    }
}
