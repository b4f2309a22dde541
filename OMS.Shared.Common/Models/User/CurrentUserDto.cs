/*
 * Holds one user's identity, contact details, roles and company role, user type, warehouse and
 * customer ids, token and theme, for the id and role interfaces.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using System.Collections.Generic;

namespace OMS.Shared.Common.Models.User
{
	public class CurrentUserDto : IIdModel, IUserRole, ICompanyUserRole
	{
		/// <summary>
		/// Roles starts as an empty list, so it is never null unless a caller assigns null.
		/// </summary>
		public IList<UserRoles> Roles { get; set; } = new List<UserRoles>();
		public long? Id { get; set; }
		public string FullName { get; set; }
		public UserType UserType { get; set; }
		public string Email { get; set; }
		public string Phone { get; set; }
		public int? AutoLogoutInterval { get; set; }
		public long? WarehouseId { get; set; }
		public long? CustomerId { get; set; }
		public bool IsSuperAdmin { get; set; }
		public string Token { get; set; }
		public bool DisableIfRestricted { get; set; }
		public ThemeColorMode ThemeColorMode { get; set; }
		public string CompanyName { get; set; }
		public UserCompanyRole CompanyRole { get; set; }

		public override string ToString() => this.FullName;
	}
}
