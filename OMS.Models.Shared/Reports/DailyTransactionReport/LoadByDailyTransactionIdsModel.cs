/*
 * Request carrying daily-transaction ids to load; the list may hold null entries.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.DailyTransactionReport;

public class LoadByDailyTransactionIdsModel
{
    public IList<long?> Ids { get; set; }
}
