/*
 * Marks a view, by id, as a company view or not, at an optional level.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.CrmCompanyStandard;

public class SetCompanyViewDto
{
	public Guid Id { get; set; }
	public bool IsCompanyView { get; set; }
	public CrmCompanyStandardLevel? Level { get; set; }
}
