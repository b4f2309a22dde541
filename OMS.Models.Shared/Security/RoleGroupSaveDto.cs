/*
 * Input for saving a role group: an id from IdModel, a name, a description, a restriction type and
 * a capability array.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Security;

public class RoleGroupSaveDto : IdModel
{
	public string Name { get; set; }

	public string Description { get; set; }

	public RoleGroupRestrictionType RestrictionType { get; set; }

	public UserRoles[] Capabilities { get; set; }
}
