namespace OMS.Models.Shared.Crm.ExportFileConfigurator;

/// <summary>
/// File export layout options.
/// </summary>
public class ExportFileConfiguratorBaseModel
{
	public IList<string> VisibleColumns { get; set; }
	public int? ItemsPerPage { get; set; }
	public bool ShowImages { get; set; }
}
