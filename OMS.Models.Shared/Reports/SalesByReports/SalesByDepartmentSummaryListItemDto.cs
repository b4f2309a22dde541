using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.SalesByReports;

/// <summary>
/// Department row of the sales summary; its Priority property name is the sort key the dashboard
/// sends in the filter's OrderBy.
/// </summary>
public class SalesByDepartmentSummaryListItemDto : NameDto
{
    public int? Priority { get; set; }
}
