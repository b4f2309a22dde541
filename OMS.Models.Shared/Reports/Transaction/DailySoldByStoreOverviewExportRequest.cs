using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.Transaction;

/// <summary>
/// Export request of the daily store summary: the distinct store ids and dates of the selected rows,
/// and the exact store/date pairs to export.
/// </summary>
public class DailySoldByStoreOverviewExportRequest
{
    public DailySoldByStoreOverviewExportRequest(IList<long> warehouseIds, IList<DateTime> dates, ISet<KeyValuePair<long, DateTime>> warehouseDates)
    {
        WarehouseIds = warehouseIds;
        Dates = dates;
        WarehouseDates = warehouseDates;
    }

    public IList<long> WarehouseIds { get; set; }
    public IList<DateTime> Dates { get; set; }
    public ISet<KeyValuePair<long, DateTime>> WarehouseDates { get; set; }
}
