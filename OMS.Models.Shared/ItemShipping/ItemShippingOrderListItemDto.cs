/*
 * A list row for an item shipping order: its number, customer and vendor names, shipping address
 * as text, date, cost and price totals, linked documents as name records, and brands and
 * categories, with CustomerId as the only raw id.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;

namespace OMS.Models.Shared.ItemShipping;

public class ItemShippingOrderListItemDto:BaseDto, IBrandRelation, ICategoryRelation
{
    public string Number { get; set; }
    public string CustomerName { get; set; }

    public long? CustomerId { get; set; }

    public string CustomerDisplayName { get; set; }

    public string VendorName { get; set; }

    public string ShippingAddress { get; set; }

    public DateTime Date { get; set; }

    public decimal TotalCost { get; set; }

    public decimal TotalPrice { get; set; }
    public IList<NameDto> LinkedDocuments { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
}
