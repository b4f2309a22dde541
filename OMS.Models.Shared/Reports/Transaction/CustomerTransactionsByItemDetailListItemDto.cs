/*
 * One row of the customer transactions by item detail report: sales, returns, tax, payment, cost
 * and margin figures for one item on one order, plus its department, item classes, brands and
 * categories. The class, brand and category lists can arrive as paired semicolon-separated id and
 * name strings, which are JsonIgnore and so never serialized; calling Map turns each pair into a
 * NameDto list. Map has to run after those strings are filled and before the lists are read or
 * sent.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Reports.Transaction;

public class CustomerTransactionsByItemDetailListItemDto : NumberDto
{
    public SaleOrderShippingStatus SaleOrderShippingStatus { get; set; }
    public string ItemName { get; set; }
    public string Description { get; set; }
    public string CustomerName { get; set; }
    public DateTime? OrderDate { get; set; }
    public string WarehouseName { get; set; }
    public decimal TotalSales { get; set; }
    public decimal TotalReturn { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal NetAmount { get; set; }
    public decimal Amount { get; set; }
    public decimal Discount { get; set; }
    public decimal SoldQty { get; set; }
    public decimal ReturnQty { get; set; }
    public decimal PaidAmount { get; set; }
    public decimal OpenBalance { get; set; }
    public decimal Cash { get; set; }
    public decimal Account { get; set; }
    public string CreditCardNumber { get; set; }
    public string GiftCardNumber { get; set; }
    public string CheckNumber { get; set; }
    public string UserName { get; set; }
    public decimal ItemPrice { get; set; }
    public string CustomerTaxCode { get; set; }
    public string ItemTaxCode { get; set; }
    public decimal TaxRate { get; set; }
    public OMS.Shared.Common.Enums.SalesReportPaymentType PaymentType { get; set; }
    public decimal Cogs { get; set; }
    public decimal AvgCogs { get; set; }
    public decimal AvgLandedCost { get; set; }

    public decimal LandedCost { get; set; }

    public decimal TotalCost { get; set; }
    public decimal CostPerItem { get; set; }
    public decimal ChannelCommission { get; set; }
    public decimal ChannelShippingCost { get; set; }
    public decimal ChannelShippingCharge { get; set; }
    public decimal ChannelOtherCost { get; set; }
    public decimal GrossMargin { get; set; }

    public decimal GrossMarginPercent { get; set; }

    public long? DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public IList<NameDto> ItemClasses { get; set; }

    public IList<NameDto> Brands { get; set; }
    public IList<NameDto> Categories { get; set; }

    public long? DiscountCampaignId { get; set; }
    public string DiscountCampaignName { get; set; }
    [JsonIgnore] public string ItemClassIdsStr { get; set; }
    [JsonIgnore] public string ItemClassNamesStr { get; set; }
    [JsonIgnore] public string BrandIdsStr { get; set; }
    [JsonIgnore] public string BrandsNamesStr { get; set; }
    [JsonIgnore] public string CategoryIdsStr { get; set; }
    [JsonIgnore] public string CategoryNamesStr { get; set; }

    /// <summary>
    /// Builds each list only when both its ids string and names string are non-empty; otherwise the
    /// existing list, possibly null, stays as it is. Running Map again replaces a built list with a
    /// fresh one rather than appending.
    /// </summary>
    public void Map()
    {
        if (!String.IsNullOrEmpty(ItemClassIdsStr) &&
            !String.IsNullOrEmpty(ItemClassNamesStr))
        {
            ItemClasses = new List<NameDto>();
            var ids = ItemClassIdsStr.Split(';');
            var names = ItemClassNamesStr.Split(';');
            // Pairs segments by position: ids "3;7" with names "Dry;Frozen" gives {3, Dry} and {7,
            // Frozen}. Each id segment must parse as a long, since Convert.ToInt64 throws on
            // anything else, and the names string needs at least as many segments as the ids
            // string; extra names are ignored.
            for (var i = 0; i < ids.Length; i++)
            {
                var item = new NameDto { Id = Convert.ToInt64(ids[i]), Name = names[i] };
                ItemClasses.Add(item);
            }
        }


        // Same positional pairing for brands; the names property is spelled BrandsNamesStr.
        if (!String.IsNullOrEmpty(BrandIdsStr) &&
            !String.IsNullOrEmpty(BrandsNamesStr))
        {
            Brands = new List<NameDto>();
            var ids = BrandIdsStr.Split(';');
            var names = BrandsNamesStr.Split(';');
            for (var i = 0; i < ids.Length; i++)
            {
                var item = new NameDto { Id = Convert.ToInt64(ids[i]), Name = names[i] };
                Brands.Add(item);
            }
        }


        // Same positional pairing again, for categories.
        if (!String.IsNullOrEmpty(CategoryIdsStr) &&
            !String.IsNullOrEmpty(CategoryNamesStr))
        {
            Categories = new List<NameDto>();
            var ids = CategoryIdsStr.Split(';');
            var names = CategoryNamesStr.Split(';');
            for (var i = 0; i < ids.Length; i++)
            {
                var item = new NameDto { Id = Convert.ToInt64(ids[i]), Name = names[i] };
                Categories.Add(item);
            }
        }
    }
}
