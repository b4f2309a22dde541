/*
 * Declares an asynchronous loader of custom report records matching a filter.
 */
using OMS.Models.Shared.Reports;

namespace OMS.Core.Providers.BoxLabel;

public interface IBoxLabelCustomReportSource
{
	Task<IList<CustomReportDto>> Load(CustomReportFilter filter);
}
