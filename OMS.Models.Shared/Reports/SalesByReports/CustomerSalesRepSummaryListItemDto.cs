/*
 * Describes one row of a customer sales summary by sales rep: order sales and credits with their
 * counts, balances, discount, quantities, COGS and costs, margins, channel and freight charges,
 * and a row type. Several id and name collections exist twice, once as a raw string or JSON text
 * marked JsonIgnore and once as a list that is serialized.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.SalesByReports;
public class CustomerSalesRepSummaryListItemDto : NameDto
{
    public string SalesRepName { get; set; }

    public long? SalesRepId { get; set; }

    public decimal OrderSales { get; set; }

    public decimal TotalCredits { get; set; }

    public decimal CustomerOpenBalance { get; set; }

    public decimal? DiscountTotal { get; set; }

    public decimal TotalAmount { get; set; }

    public decimal OpenBalance { get; set; }

    public int SalesCount { get; set; }

    public int CreditsCount { get; set; }

    public decimal? QtySold { get; set; }

    public decimal? QtyReturned { get; set; }

    public decimal COGS { get; set; }

    public decimal? TotalCost { get; set; }

    public decimal? GrossMargin { get; set; }

    public decimal? GrossMarginPercent { get; set; }

    public decimal LandedCost { get; set; }

    public decimal ChannelCommission { get; set; }

    public decimal ChannelShippingCharge { get; set; }

    public decimal ChannelShippingCost { get; set; }

    public decimal ChannelOtherCost { get; set; }

    public decimal FreightCharge { get; set; }

    public SalesByCustomerSummaryRowType RowType { get; set; }

    public decimal? ExcludedItemSales { get; set; }

    /// <summary>
    /// SaleOrderItemIds is the serialized list form of this id string.
    /// </summary>
    [JsonIgnore]
    public string SaleOrderItemIdsStr { get; set; }

    public IList<long> SaleOrderItemIds { get; set; }

    [JsonIgnore]
    public string CustomerCreditItemIdsStr { get; set; }

    public IList<long> CustomerCreditItemIds { get; set; }

    /// <summary>
    /// JSON text of the order keys; OrderItemIds holds them as a CommissionOrderKey list.
    /// </summary>
    [JsonIgnore]
    public string OrderItemIdsJSON { get; set; }
    public IList<CommissionOrderKey> OrderItemIds { get; set; }

    /// <summary>
    /// Alternate rep ids and names come as two hidden strings; AltSalesReps is the serialized
    /// NameDto list.
    /// </summary>
    [JsonIgnore]
    public string AltSalesRepIdsStr { get; set; }
    [JsonIgnore]
    public string AltSalesRepNamesStr { get; set; }
    public IList<NameDto> AltSalesReps { get; set; }

    /// <summary>
    /// Nullable, and Newtonsoft.Json does not write it out.
    /// </summary>
    [JsonIgnore]
    public decimal? Commission { get; set; }
}
