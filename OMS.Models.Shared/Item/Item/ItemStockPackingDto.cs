/*
 * Describes one stock packing line for an item, giving its quantities, costs, lot, case, location
 * and damage state. Damage grades arrive as one comma-separated string. They are split into an
 * array on first read and kept for later reads. Unlike the location DTO, the per-unit landed cost
 * here is set directly and not derived.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item;

public class ItemStockPackingDto : NameDto, IUomObject
{
    /// <summary>
    /// Cache filled on the first read of GradeOfDamage.
    /// </summary>
    private string[] _gradeOfDamage;

    public string CustomerName { get; set; }

    public decimal Qty { get; set; }

    public decimal InStock { get; set; }

    public decimal Available { get; set; }

    public decimal Allocated { get; set; }

    public decimal DamagedQty { get; set; }

    public decimal? ItemCost { get; set; }

    public decimal? LandedCost { get; set; }

    public decimal? LandedCostPerQty { get; set; }

    /// <summary>
    /// Missing costs count as zero. ItemCost 12 plus LandedCostPerQty 3 gives 15.
    /// </summary>
    public decimal? Total
    {
        get { return ItemCost.GetValueOrDefault() + LandedCostPerQty.GetValueOrDefault(); }
    }

    public DateTime CreateDate { get; set; }

    public string Lot { get; set; }

    public string Case { get; set; }

    public string Warehouse { get; set; }

    public string Location { get; set; }

    public bool HasDamaged { get; set; }

    public string GradeOfDamageStr { get; set; }

    /// <summary>
    /// Null while GradeOfDamageStr is null or empty. "A,,B" splits to ["A", "B"]. Once cached,
    /// later changes to GradeOfDamageStr are not reflected.
    /// </summary>
    public string[] GradeOfDamage
    {
        get
        {
            if (_gradeOfDamage == null && !string.IsNullOrEmpty(GradeOfDamageStr))
            {
                _gradeOfDamage = GradeOfDamageStr.Split(",", StringSplitOptions.RemoveEmptyEntries);
            }

            return _gradeOfDamage;
        }
    }

    public long? UnitOfMeasureId { get; set; }

    public bool ShowDamagedWarning
    {
        get { return !string.IsNullOrEmpty(GradeOfDamageStr); }
    }

    public string DamagedToolTip
    {
        // Trailing zeros are dropped, so 3.000 shows as "Damaged - 3".
        get { return $"Damaged - {DamagedQty:0.#####}"; }
    }

    public long? ItemId { get; set; }

    public DateTime? ExpirationDate { get; set; }

    public DateTime? RequestedShipDate { get; set; }

    public bool Selected { get; set; }
}
