/*
 * PDF export settings: page size, sort key and direction.
 */
using OMS.Shared.Common.Enums.Reports;

namespace OMS.Models.Shared.Crm.ExportFileConfigurator;

public class ExportPdfConfiguratorBaseModel
{
	public int? ItemsPerPage { get; set; }
	public ReportItemsSortBy SortBy { get; set; }
	public bool IsDescending { get; set; }
}
