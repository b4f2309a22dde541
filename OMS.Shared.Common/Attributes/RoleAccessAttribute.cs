/*
 * Class attribute listing the UserRoles it grants, with any-role and all-roles checks against that
 * list.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Linq;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RoleAccessAttribute : Attribute
    {
        /// <summary>
        /// With no arguments, Roles becomes an empty array, so every non-empty check then fails.
        /// </summary>
        public RoleAccessAttribute(params UserRoles[] roles)
        {
            Roles = roles;
        }
        public UserRoles[] Roles { get; }

        /// <summary>
        /// Returns true at the first requested role found in Roles, and true for null or empty
        /// input; with Roles X and Y, checking Z and Y gives true.
        /// </summary>
        public bool IsInRole(params UserRoles[] rolesToCheck)
        {
            if (rolesToCheck == null || !rolesToCheck.Any())
            {
                return true;
            }

            foreach (var role in rolesToCheck)
            {
                if (Roles.Contains(role))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false at the first requested role missing from Roles.
        /// </summary>
        public bool IsInAllRoles(params UserRoles[] rolesToCheck)
        {
            if (rolesToCheck == null || !rolesToCheck.Any())
            {
                return true;
            }

            foreach (var role in rolesToCheck)
            {
                if (!Roles.Contains(role))
                    return false;
            }

            return true;
        }
    }
}
