/*
 * Adds a typed filter to the file export settings, and the two-parameter form also carries
 * explicit input rows.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Crm.ExportFileConfigurator;

public class ExportFileConfiguratorModel<T> : ExportFileConfiguratorBaseModel where T : BaseFilter
{
	public T Filter { get; set; }
}

public class ExportFileConfiguratorModel<TFilter, TItem>: ExportFileConfiguratorModel<TFilter> where TFilter : BaseFilter
{
	public IList<TItem> InputValues { get; set; }
}
