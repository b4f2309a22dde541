/*
 * Named role group whose capabilities and user ids arrive as raw comma-separated strings. Those
 * strings are hidden from JSON, parsed into typed arrays on first read, and then cached in the
 * private fields.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Security;

public class RoleGroupDto : NameDto
{
	public string Description { get; set; }

	public RoleGroupRestrictionType RestrictionType { get; set; }

	/// <summary>
	/// RawCapabilities is parsed only while the cache is null. Each entry goes through
	/// Convert.ToInt32, is cast to UserRoles, and duplicates are dropped, so "3,,5,3" gives [3, 5].
	/// Later changes to RawCapabilities are ignored unless the property is first set to null, and a
	/// non-numeric entry makes the conversion throw.
	/// </summary>
	public UserRoles[] Capabilities
	{
		get
		{
			if (_capabilityTypes == null)
			{
				if (!string.IsNullOrEmpty(RawCapabilities))
					_capabilityTypes = RawCapabilities.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => (UserRoles)Convert.ToInt32(s)).Distinct().ToArray();
				else
					_capabilityTypes = [];
			}

			return _capabilityTypes;
		}
		set { _capabilityTypes = value; }
	}

	/// <summary>
	/// Same lazy parse and cache as Capabilities, using Convert.ToInt64 and also dropping
	/// duplicates.
	/// </summary>
	public long[] UserIds
	{
		get
		{
			if (_userIds == null)
			{
				if (!string.IsNullOrEmpty(RawUserIds))
					_userIds = RawUserIds.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToInt64(s)).Distinct().ToArray();
				else
					_userIds = [];
			}

			return _userIds;
		}
		set { _userIds = value; }
	}

	public int AssignedUserCount { get; set; }
	
	/// <summary>
	/// Raw comma separated capabilities
	/// </summary>
	[JsonIgnore]
	public string RawCapabilities { get; set; }
	
	/// <summary>
	/// Raw comma separated user ides
	/// </summary>
	[JsonIgnore]
	public string RawUserIds { get; set; }

	private UserRoles[] _capabilityTypes;
	private long[] _userIds;
}
