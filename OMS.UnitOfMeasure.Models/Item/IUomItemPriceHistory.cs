/*
 * Holds quantity, cost and vendor list cost twice, once with a Bill prefix and once with a Po
 * prefix. All six are nullable, so either side can be absent.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomItemPriceHistory : IUomObject
{
    decimal? BillItemQty { get; set; }
    decimal? BillItemCost { get; set; }
    decimal? BillVendorListCost { get; set; }
    decimal? PoItemQty { get; set; }
    decimal? PoItemCost { get; set; }
    decimal? PoVendorListCost { get; set; }
}
