/*
 * Holds four separate boolean flags, each false until set, describing a role-check outcome.
 */
namespace OMS.Models.Shared.Auth;

public class CheckUserRoleResultDto
{
    public bool NotExistInPlan { get; set; }

    public bool HasNoAccess { get; set; }

    public bool IsAdmin { get; set; }

    public bool IsAllowed { get; set; }
}
