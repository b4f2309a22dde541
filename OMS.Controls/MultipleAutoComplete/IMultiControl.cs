/*
 * Declares settable string paths for name, description and additional info.
 */
namespace OMS.Controls.MultipleAutoComplete;
public interface IMultiControl
{
	public string NamePath { get; set; }
	public string DescriptionPath { get; set; }

	public string AdditionalInfoPath { get; set; }
}
