using OMS.Models.Shared.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports;

/// <summary>
/// The sort a report filter asks for: the field and its direction.
/// </summary>
public class ReportSorting
{
    public string FieldName { get; set; }
    public OrderDirection Direction { get; set; }

    public SortType GetSortType() => Direction == OrderDirection.Descending ? SortType.Descending : SortType.Ascending;
}
