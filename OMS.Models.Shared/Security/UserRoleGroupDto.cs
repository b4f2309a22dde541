/*
 * Named entry whose role group ids come from a raw comma-separated string hidden from JSON. The
 * string is parsed on the first read of RoleGroups and the result is cached.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Security;

public class UserRoleGroupDto : NameDto
{
	/// <summary>
	/// Unlike RoleGroupDto, duplicates are kept here, so "2,2" yields [2, 2].
	/// </summary>
	public long[] RoleGroups
	{
		get
		{
			if (_roleGroups == null)
			{
				if (!string.IsNullOrEmpty(RawRoleGroups))
					_roleGroups = RawRoleGroups.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToInt64(s)).ToArray();
				else
					_roleGroups = [];
			}

			return _roleGroups;
		}
		set { _roleGroups = value; }
	}
	
	/// <summary>
	/// Raw comma separated role group ides, see <see cref="RoleGroups"/>
	/// </summary>
	[JsonIgnore]
	public string RawRoleGroups { get; set; }
	
	private long[] _roleGroups;
}
