/*
 * Saves the element list for one surface; the list starts empty.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.CrmCompanyStandard;

public class SaveCrmCompanyStandardDto
{
	public CrmCompanySurface Surface { get; set; }
	public IList<CrmCompanyElementDto> Elements { get; set; } = new List<CrmCompanyElementDto>();
}
