/*
 * Wraps CustomReportService so that box label printing can load custom report definitions through
 * an interface; Load passes the filter straight through and returns the service's task.
 */
using OMS.Models.Shared.Reports;
using OMS.Remote.Services.Reports;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Core.Providers.BoxLabel;

public class BoxLabelCustomReportSource : IBoxLabelCustomReportSource
{
    private readonly CustomReportService _customReportService;

    public BoxLabelCustomReportSource(CustomReportService customReportService)
    {
        _customReportService = customReportService;
    }

    public Task<IList<CustomReportDto>> Load(CustomReportFilter filter)
    {
        return _customReportService.Load(filter);
    }
}
