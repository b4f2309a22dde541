/*
 * Builds a SalesRepFilterRestriction from the current user's roles and sales rep.
 */
using OMS.Core.Base.Security;
using OMS.Shared.Common.Enums;

namespace OMS.Helpers.Security
{
    public class SalesRepFilterRestrictionHelper : ISalesRepFilterRestrictionHelper
    {
        public SalesRepFilterRestriction Resolve(SecurityManager securityManager)
        {
            var roles = securityManager?.CurrentUser?.Roles;
            if (roles == null)
            {
                // With no user or no roles, nothing is restricted.
                return new SalesRepFilterRestriction();
            }

            var ownSalesRep = securityManager.CurrentSalesRep;
            var hasOwnSalesRep = ownSalesRep != null;

            // A role flag is set only when the user also has a sales rep of their own; without
            // one, both flags stay false whatever the roles are.
            return new SalesRepFilterRestriction
            {
                RestrictMainSalesRep = hasOwnSalesRep
                                       && roles.Contains(UserRoles.MainSalesRepRestricted),
                RestrictAltSalesRep = hasOwnSalesRep
                                      && roles.Contains(UserRoles.AltSalesRepRestricted),
                OwnSalesRep = ownSalesRep
            };
        }
    }
}
