/*
 * One configured element, with its key, optional position and standard level.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.CrmCompanyStandard;

public class CrmCompanyElementDto
{
	public string Key { get; set; }

	public int? Index { get; set; }

	public CrmCompanyStandardLevel Level { get; set; }
}
