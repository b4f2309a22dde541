/*
 * Adds a typed filter to the PDF export settings, and the two-parameter form also carries explicit
 * input rows.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Crm.ExportFileConfigurator;
public class ExportPdfConfiguratorModel<T> : ExportPdfConfiguratorBaseModel where T : BaseFilter
{
	public T Filter { get; set; }
}

public class ExportPdfConfiguratorModel<TFilter, TItem> : ExportPdfConfiguratorModel<TFilter> where TFilter : BaseFilter
{
	public IList<TItem> InputValues { get; set; }
}
