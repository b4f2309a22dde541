namespace OMS.Models.Shared.Crm.ExportFileConfigurator;

/// <summary>
/// File export layout options.
/// </summary>
public class ExportFileConfiguratorBaseModel
{
	public IList<string> VisibleColumns { get; set; }
	public int? ItemsPerPage { get; set; }
	public bool ShowImages { get; set; }

	/// <summary>
	/// The e-mail template whose texts go with the exported file; null when none applies.
	/// </summary>
	public OMS.Models.Shared.Dictionaries.EmailTemplate.EmailTemplateDto EmailTemplate { get; set; }
}
