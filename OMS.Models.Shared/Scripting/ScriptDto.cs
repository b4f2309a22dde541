/*
 * Named script with its text, script type, and flags for being editable and default.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Scripts;

namespace OMS.Models.Shared.Scripting;

public class ScriptDto : NameDto
{
	public string Value { get; set; }

	public ScriptType Type { get; set; }
	
	public bool Editable { get; set; }
	
	public bool IsDefault { get; set; }
}
