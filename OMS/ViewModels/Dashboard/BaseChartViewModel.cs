using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Shared.Common.Enums.Dashboard;

namespace OMS.ViewModels.Dashboard;

/// <summary>
/// Builds the figure a revenue tile shows from the revenue rows loaded for the tile's block.
/// </summary>
public class BaseChartViewModel
{
    public DashboardBlockParamsModel Model { get; private set; }

    public void SetModel(DashboardBlockParamsModel model)
    {
        Model = model;
    }

    /// <summary>
    /// Sums the rows into one item: current and previous amounts, costs and order counts. The
    /// rows are those the server computed for the block's range, which already fixes the period
    /// the chart type and the reference date name, so these two do not change the sums. Percent
    /// is the change of the current amount against the previous one, e.g. 120 against 100 gives
    /// 20; with no previous amount it is hidden.
    /// </summary>
    public DateRevenueModel CreateReportItemByWeek(IList<DateRevenueModel> revenue, DashboardChartType chartType, DateTime? currentDate)
    {
        var rows = revenue ?? new List<DateRevenueModel>();
        var item = new DateRevenueModel
        {
            DateType = Model?.DateType ?? rows.FirstOrDefault()?.DateType ?? DashboardDateType.Day,
            CurrentAmount = rows.Sum(x => x.CurrentAmount),
            CurrentTotalCost = rows.Sum(x => x.CurrentTotalCost),
            CurrentCogs = rows.Sum(x => x.CurrentCogs),
            CurrentLandedCost = rows.Sum(x => x.CurrentLandedCost),
            PreviousAmount = rows.Sum(x => x.PreviousAmount),
            PreviousTotalCost = rows.Sum(x => x.PreviousTotalCost),
            PreviousCogs = rows.Sum(x => x.PreviousCogs),
            PreviousLandedCost = rows.Sum(x => x.PreviousLandedCost),
            OrderCount = rows.Sum(x => x.OrderCount)
        };

        // Gross margin is the share of the amount left after the total cost.
        item.CurrentGrossMarginPercent = item.CurrentAmount != 0 ? Math.Round((item.CurrentAmount - item.CurrentTotalCost) / item.CurrentAmount * 100, 2) : 0;
        item.PreviousGrossMarginPercent = item.PreviousAmount != 0 ? Math.Round((item.PreviousAmount - item.PreviousTotalCost) / item.PreviousAmount * 100, 2) : 0;

        item.HidePercent = item.PreviousAmount == 0;
        item.Percent = item.HidePercent ? 0 : Math.Round((item.CurrentAmount - item.PreviousAmount) / Math.Abs(item.PreviousAmount) * 100, 2);
        item.IsPositivePercent = item.Percent >= 0;

        return item;
    }
}
