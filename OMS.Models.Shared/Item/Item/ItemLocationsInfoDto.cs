/*
 * Holds one stock location row for an item, with its quantities, costs, damage state and the
 * orders, cases and lots tied to it. The cost per unit comes from LandedCostPerQty, which feeds
 * Total. A value passed to SetLandedCostPerQty takes precedence over the derived figure. The
 * damage properties turn GradeOfDamageStr and DamagedQty into a warning flag and tooltip text.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Item;

public class ItemLocationsInfoDto
{
    /// <summary>
    /// Override set only through SetLandedCostPerQty; while null, the per-unit value is derived.
    /// </summary>
    private decimal? _landedCostPerQty;

    public IList<NameDto> Orders { get; set; }

    public decimal Qty { get; set; }

    public decimal? AllocatedQty { get; set; }

    public decimal? AvailableQty { get; set; }

    public IList<NameDto> Cases { get; set; }

    public IList<NameDto> Lots { get; set; }

    public string Warehouse { get; set; }

    public string Location { get; set; }

    public decimal? AvgCost { get; set; }

    public decimal? LandedCost { get; set; }

    public decimal InStock { get; set; }

    public decimal Allocated { get; set; }

    public decimal Available { get; set; }

    /// <summary>
    /// What the stock of the location cost when first purchased.
    /// </summary>
    public decimal? FirstPurchasePrice { get; set; }

    public decimal? LandedCostPerQty
    {
        get
        {
            if (_landedCostPerQty.HasValue)
            {
                return _landedCostPerQty;
            }

            // With LandedCost 50 and Qty 10 this gives 5. When Qty is zero the whole LandedCost is
            // returned undivided, which avoids a divide-by-zero.
            return LandedCost is not null && Qty != default ? LandedCost / Qty : LandedCost;
        }
    }

    public decimal? Total
    {
        // Nulls count as zero, so Total is never null. For example, AvgCost 20 plus a per-unit
        // cost of 5 gives 25.
        get { return AvgCost.GetValueOrDefault() + LandedCostPerQty.GetValueOrDefault(); }
    }

    public bool HasDamaged { get; set; }

    public decimal DamagedQty { get; set; }

    public string GradeOfDamageStr { get; set; }

    public bool ShowDamagedWarning
    {
        get { return !string.IsNullOrEmpty(GradeOfDamageStr); }
    }

    public string DamagedToolTip
    {
        // The format drops trailing zeros, so 2.50 shows as "Damaged - 2.5".
        get { return $"Damaged - {DamagedQty:0.#####}"; }
    }

    public DateTime? ExpirationDate { get; set; }

    public bool Selected { get; set; }

    public void SetLandedCostPerQty(decimal landedCostPerQty)
    {
        _landedCostPerQty = landedCostPerQty;
    }
}
