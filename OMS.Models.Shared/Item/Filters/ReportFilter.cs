/*
 * A report filter whose selected rows are identified by long ids.
 */
namespace OMS.Models.Shared.Item.Filters;

public class ReportFilter<T> : ReportFilterBase<T>
{
    public IList<long> SelectedIds { get; set; }
}
