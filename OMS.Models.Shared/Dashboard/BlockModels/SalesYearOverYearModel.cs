/*
 * Groups a year's DateRevenueModel items with that year and an index.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard.BlockModels;

public class SalesYearOverYearModel
{
    public int Index { get; set; }
    public int Year { get; set; }
    public IList<DateRevenueModel> Items { get; set; }
}
