/*
 * Pairs one role group id with the ids of the users assigned to it.
 */
namespace OMS.Models.Shared.Security;

public class RoleGroupToUserAssignDto
{
	public long GroupId { get; set; }
	
	public long[] UserIds { get; set; }
}
