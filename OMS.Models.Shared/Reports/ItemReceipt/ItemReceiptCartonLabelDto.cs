/*
 * Data for carton labels on item receipts. Five View flags sit next to the item list, and each
 * matches a field group on ItemReceiptCartonLabelItemDto: name, description, sale order, brands
 * and tags. Each item holds quantity, case data, order links, brands, tags and a receipt count.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Notes;

namespace OMS.Models.Shared.Reports.ItemReceipt;

public class ItemReceiptCartonLabelDto
{
    public bool ViewItemName { get; set; }
    public bool ViewItemDescription { get; set; }
    public bool ViewSaleOrderNumber { get; set; }
    public bool ViewBrands { get; set; }
    public bool ViewTags { get; set; }
    public IList<ItemReceiptCartonLabelItemDto> Items { get; set; }
    }

public class ItemReceiptCartonLabelItemDto
{
    public string ItemName { get; set; }
    public string Description { get; set; }
    public decimal Qty { get; set; }
    /// <summary>
    /// Both case fields are nullable, so an item can have no case data while still holding a
    /// quantity.
    /// </summary>
    public decimal? UnitPerCases { get; set; }
    public decimal? TotalCases { get; set; }
    public long? SaleOrderId { get; set; }
    public long? ShipOrderId { get; set; }
    public IList<BrandDto> Brands { get; set; }
    public IList<TagModel> Tags { get; set; }
    public decimal ReceiptCount { get; set; }
}
