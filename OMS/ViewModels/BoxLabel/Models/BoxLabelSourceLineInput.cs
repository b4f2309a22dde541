/*
 * Holds the fields of one source line for a box label, keyed by a Guid. Copy produces a separate
 * instance, so one line can change without affecting the other.
 */
namespace OMS.ViewModels.BoxLabel.Models;

public class BoxLabelSourceLineInput
{
    public Guid SourceLineId { get; set; }
    public long? ItemId { get; set; }
    public string ItemNumber { get; set; }
    public string ItemName { get; set; }
    public string ItemDescription { get; set; }
    public string Barcode { get; set; }
    public string Category { get; set; }
    public string Brand { get; set; }
    public string ItemClass { get; set; }
    public string ParentItem { get; set; }
    public string Color { get; set; }
    public string Size { get; set; }
    public string Material { get; set; }
    public string APRNumber { get; set; }
    public string PurchaseOrderNumber { get; set; }
    public string SourceDocumentNumber { get; set; }
    /// <summary>
    /// Both quantities are nullable, so readers must handle a missing value.
    /// </summary>
    public decimal? TotalQty { get; set; }
    public decimal? DefaultQtyPerBox { get; set; }
    public string Reference { get; set; }

    /// <summary>
    /// Each property is a value type or a string, so this member-by-member copy shares no mutable
    /// state. A property left out here is silently lost in copies.
    /// </summary>
    public BoxLabelSourceLineInput Copy()
    {
        return new BoxLabelSourceLineInput
        {
            SourceLineId = SourceLineId,
            ItemId = ItemId,
            ItemNumber = ItemNumber,
            ItemName = ItemName,
            ItemDescription = ItemDescription,
            Barcode = Barcode,
            Category = Category,
            Brand = Brand,
            ItemClass = ItemClass,
            ParentItem = ParentItem,
            Color = Color,
            Size = Size,
            Material = Material,
            APRNumber = APRNumber,
            PurchaseOrderNumber = PurchaseOrderNumber,
            SourceDocumentNumber = SourceDocumentNumber,
            TotalQty = TotalQty,
            DefaultQtyPerBox = DefaultQtyPerBox,
            Reference = Reference
        };
    }
}
