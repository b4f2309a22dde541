/*
 * Gives the summary of one shipping order for a list: number, customer and vendor names, shipping
 * address, date, total cost and price, linked documents, brands and categories. It has no logic;
 * Date is a non-nullable DateTime, so it is DateTime.MinValue when never set.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.ItemShippingOrder;

public class ItemShippingOrderListItemModel : IdModel, IBaseListItemModel, IBrandRelation, ICategoryRelation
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

    public IList<NameModel> LinkedDocuments { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
}
