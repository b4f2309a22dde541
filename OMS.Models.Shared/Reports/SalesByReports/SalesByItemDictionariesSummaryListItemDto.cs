/*
 * Describes one summary row for sales grouped by an item dictionary, with sales, returns,
 * discount, amounts, quantities, costs, margins and channel and freight figures. Ids holds
 * semicolon-separated numbers that GetIds parses into a list, and the item id strings marked
 * JsonIgnore sit beside their serialized list forms.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.SalesByReports;

public class SalesByItemDictionariesSummaryListItemDto : NameDto
{
    public string Ids { get; set; }

    public decimal? TotalSales { get; set; }

    public decimal? TotalReturns { get; set; }

    public decimal DiscountAmount { get; set; }

    public decimal? TotalAmount { get; set; }

    public decimal? TotalPercent { get; set; }

    public decimal? TotalPieces { get; set; }

    public decimal? QtySold { get; set; }

    public decimal? QtyReturned { get; set; }

    public decimal? COGS { get; set; }

    public decimal? TotalCost { get; set; }

    public decimal? LandedCost { get; set; }

    public decimal? GrossMargin { get; set; }

    public decimal? GrossMarginPercent { get; set; }

    public decimal ChannelCommission { get; set; }

    public decimal ChannelShippingCharge { get; set; }

    public decimal ChannelShippingCost { get; set; }

    public decimal FreightCharge { get; set; }

    public decimal ChannelOtherCost { get; set; }

    public decimal? ExcludedItemSales { get; set; }

    [JsonIgnore]
    public string SaleOrderItemIdsStr { get; set; }

    public IList<long> SaleOrderItemIds { get; set; }

    [JsonIgnore]
    public string CustomerCreditItemIdsStr { get; set; }

    public IList<long> CustomerCreditItemIds { get; set; }

    /// <summary>
    /// Builds a new list on each call; a null or empty Ids gives an empty list.
    /// </summary>
    public IList<long> GetIds()
    {
        if (string.IsNullOrEmpty(Ids))
            return new List<long>();

        // "3;7" yields [3, 7], while an empty part such as the one after a trailing semicolon
        // makes Convert.ToInt64 throw a FormatException.
        return Ids.Split(";").Select(x => Convert.ToInt64(x)).ToList();
    }
}
