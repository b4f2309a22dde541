/*
 * A report filter whose selected rows are identified by Guid ids.
 */
namespace OMS.Models.Shared.Item.Filters;

public class ReportUIdFilter<T> : ReportFilterBase<T>
{
    public IList<Guid> SelectedIds { get; set; }
}
