/*
 * Compares revenue for a current and a previous period. Each has an amount, total cost, COGS,
 * landed cost and gross margin percent. It also carries a change percent with flags for hiding it
 * and for its sign, the dashboard date type and an order count.
 */
using OMS.Shared.Common.Enums.Dashboard;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Dashboard.BlockModels;

public class DateRevenueModel
{
    public decimal CurrentAmount { get; set; }
    public decimal CurrentTotalCost { get; set; }
    public decimal CurrentCogs { get; set; }
    public decimal CurrentLandedCost { get; set; }
    public decimal CurrentGrossMarginPercent { get; set; }

    public decimal PreviousAmount { get; set; }
    public decimal PreviousTotalCost { get; set; }
    public decimal PreviousCogs { get; set; }
    public decimal PreviousLandedCost { get; set; }
    public decimal PreviousGrossMarginPercent { get; set; }


    public decimal Percent { get; set; }
    public bool HidePercent { get; set; }
    public bool IsPositivePercent { get; set; }

    public DashboardDateType DateType { get; set; }
    public int OrderCount { get; set; }

    /// <summary>
    /// Year is kept out of Newtonsoft JSON, so it is set only on in-process instances and reads 0
    /// after deserialization.
    /// </summary>
    [JsonIgnore]
    public int Year { get; set; }
}
