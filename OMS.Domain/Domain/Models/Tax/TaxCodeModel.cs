/*
 * Holds one tax code with its description and type, and prints as the bare code.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Helpers.Interfaces;

namespace OMS.Domain.Models.Tax;

public class TaxCodeModel : IdModel, ITaxCodeModel
{
	public string Code { get; set; }

	public string Description { get; set; }

	public TaxCodeType Type { get; set; }

	public string TypeName { get; set; }

	/// <summary>
	/// Display and string formatting show only Code, and give null while Code is unset.
	/// </summary>
	public override string ToString()
	{
		return Code;
	}
}
