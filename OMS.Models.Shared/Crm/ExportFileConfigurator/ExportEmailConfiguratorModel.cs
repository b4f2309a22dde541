/*
 * Adds a typed filter to the e-mail export settings, and the two-parameter form also carries
 * explicit input rows.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Crm.ExportFileConfigurator;

public class ExportEmailConfiguratorModel<T> : ExportEmailConfiguratorBaseModel where T: BaseFilter
{
	public T Filter { get; set; }
}

public class ExportEmailConfiguratorModel<TFilter, TItem> : ExportEmailConfiguratorModel<TFilter> where TFilter : BaseFilter
{
	public IList<TItem> InputValues { get; set; }
}
