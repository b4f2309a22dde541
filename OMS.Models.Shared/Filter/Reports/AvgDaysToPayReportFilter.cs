/*
 * Report filter that narrows by an optional customer and by a list of pairs, each a nullable id
 * with its BusinessObjectType.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Reports;

public class AvgDaysToPayReportFilter : BaseReportFilter
{
    public long? CustomerId { get; set; }
    public IList<KeyValuePair<long?, BusinessObjectType>> IdTypes { get; set; }
}
