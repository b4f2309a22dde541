using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.ItemGroup;

public class BillOfMaterialItemInfoDto : NameDto
{
    public string? Description { get; set; }

    /// <summary>
    /// Unit of measure for selling item
    /// </summary>
    public string? UnitOfMeasureAbbreviation { get; set; }

    public decimal Qty { get; set; }

    /// <summary>
    /// InStock minus NotAvailableQty should equal AvailableQty when AllQtyAvailable is false.
    /// </summary>
    public decimal InStock { get; set; }

    public decimal AvailableQty { get; set; }

    /// <summary>
    /// In Stock qty which is not available, mandatory if AllQtyAvailable = false
    /// </summary>
    public decimal? NotAvailableQty { get; set; }

    public bool AllQtyAvailable { get; set; }
}
