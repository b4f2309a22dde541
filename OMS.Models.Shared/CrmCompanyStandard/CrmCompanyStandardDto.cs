/*
 * The company standard layout. Each of the four element lists starts empty instead of null, so
 * callers can enumerate them on a new instance, and IsConfigured tells whether a standard has been
 * set.
 */
namespace OMS.Models.Shared.CrmCompanyStandard;

public class CrmCompanyStandardDto
{
	public bool IsConfigured { get; set; }
	public IList<CrmCompanyElementDto> Filters { get; set; } = new List<CrmCompanyElementDto>();
	public IList<CrmCompanyElementDto> Columns { get; set; } = new List<CrmCompanyElementDto>();
	public IList<CrmCompanyElementDto> MainViews { get; set; } = new List<CrmCompanyElementDto>();
	public IList<CrmCompanyElementDto> SubViews { get; set; } = new List<CrmCompanyElementDto>();
}
