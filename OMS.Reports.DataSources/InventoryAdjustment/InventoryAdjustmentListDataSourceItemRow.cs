/*
 * One adjustment line in an inventory adjustment list report, giving its number, date, item,
 * quantities, cost figures, location, warehouse, type, source and creator.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.InventoryAdjustment;

[HighlightedClass]
public class InventoryAdjustmentListDataSourceItemRow
{
    [HighlightedMember]
    public long? Id { get; set; }
    
    [HighlightedMember]
    public string? Number { get; set; }

    [HighlightedMember]
    public DateTime? Date { get; set; }

    [HighlightedMember]
    public string? ItemName { get; set; }

    [HighlightedMember]
    public string? ItemDescription { get; set; }

    /// <summary>
    /// QtyOnHand is non-nullable and reads zero when unset. The new, difference, COGS and total
    /// figures are nullable, so each can be left blank.
    /// </summary>
    [HighlightedMember]
    public decimal QtyOnHand { get; set; }

    [HighlightedMember]
    public decimal? NewQty { get; set; }

    [HighlightedMember]
    public decimal? DifferenceQty { get; set; }

    /// <summary>
    /// Cogs, Total and DifferenceQty are stored as given; nothing here derives one from another.
    /// </summary>
    [HighlightedMember]
    public decimal? Cogs { get; set; }

    [HighlightedMember]
    public decimal? Total { get; set; }

    [HighlightedMember]
    public string? InventoryLocationName { get; set; }

    [HighlightedMember]
    public string? WarehouseName { get; set; }

    [HighlightedMember]
    public string? TypeName { get; set; }

    [HighlightedMember]
    public string? Source { get; set; }

    [HighlightedMember]
    public string? CreatorName { get; set; }
}
