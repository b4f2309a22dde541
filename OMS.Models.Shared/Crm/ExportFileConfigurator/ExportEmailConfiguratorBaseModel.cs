/*
 * Settings for sending an export by e-mail: which columns to show, picture sizing, attachment and
 * picture placement flags, and the template to use.
 */
using OMS.Models.Shared.Dictionaries.EmailTemplate;

namespace OMS.Models.Shared.Crm.ExportFileConfigurator;

public class ExportEmailConfiguratorBaseModel
{
	public IList<string> VisibleColumns { get; set; }
	public int? PictureHorizontalSizeInEmail { get; set; }
	public int? PictureVerticalSizeInEmail { get; set; }

	/// <summary>
	/// These three booleans are independent settings, and nothing here keeps more than one of them
	/// from being true.
	/// </summary>
	public bool AttachmentOnly { get; set; }
	public bool PictureInBodyOfTheEmailOnly { get; set; }
	public bool AttachmentsAndPicturesInBodyOfTheEmail { get; set; }

	public bool OriginalSize { get; set; }
	public EmailTemplateDto EmailTemplate { get; set; }
}
