/*
 * One line of an inventory adjustment report, giving on-hand and new quantity with unit, warehouse
 * and location. It implements IItemImage through an image file id and an image stream, and both
 * stay null until set.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.InventoryAdjustment;

[HighlightedClass]
public class InventoryAdjustmentItemDataSourceRow : IItemImage
{
    [HighlightedMember]
    public string? Number { get; set; }
    
    [HighlightedMember]
    public string? ItemName { get; set; }

    [HighlightedMember]
    public decimal QtyOnHand { get; set; }

    [HighlightedMember]
    public string? Uom { get; set; }

    [HighlightedMember]
    public decimal NewQty { get; set; }

    [HighlightedMember]
    public long? ItemImageFileId { get; set; }

    [HighlightedMember]
    public Stream? ImageStream { get; set; }

    [HighlightedMember]
    public string? Warehouse { get; set; }

    [HighlightedMember]
    public string? InventoryLocation { get; set; }
}
