/*
 * Name search for users, with contact, customer and vendor name text, a bucket, a role group, a
 * warehouse and a company role, plus switches to load roles and role groups.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Filter
{
    public class UserFilter : NameFilter
    {
        public string ContactName { get; set; }
        public string CustomerName { get; set; }
        public string VendorName { get; set; }
        public UserBucket UserBucket { get; set; }
        public bool LoadRoleGroups { get; set; }
        public bool LoadRoles { get; set; }
        public long? RoleGroupId { get; set; }
        public bool ShowInactive { get; set; }
        public long? WarehouseId { get; set; }
        public UserCompanyRole? CompanyRole { get; set; }

        /// <summary>
        /// Ignored by Newtonsoft.Json, so request JSON cannot set it.
        /// </summary>
        [JsonIgnore]
        public bool LoadSuperAdmin { get; set; }
    }
}
