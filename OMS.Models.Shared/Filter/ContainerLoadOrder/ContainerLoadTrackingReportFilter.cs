/*
 * Report filter that wraps ContainerLoadOrderFilterModel through the generic ReportFilter and adds
 * a ShowItems flag.
 */
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.Filter.ContainerLoadOrder;

public class ContainerLoadTrackingReportFilter : ReportFilter<ContainerLoadOrderFilterModel>
{
    public bool ShowItems { get; set; }
}
