/*
 * Request for an item overview report: one item id, a flag for including child items, and a
 * From/To date range where either end may be null.
 */
using System;

namespace OMS.Models.Shared.Reports.Item;

public class BuildItemOverviewReportModel
{
    public long ItemId { get; set; }

    public bool IncludeChild { get; set; }

    public DateTime? From { get; set; }

    public DateTime? To { get; set; }
}
