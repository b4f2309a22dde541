using System.Linq;
using OMS.Core.Base.Security;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Core
{
    /// <summary>
    /// Operations whose permission the code checks by name; each is the user role of the same name.
    /// </summary>
    public enum AuthorityOperations : long
    {
        SalesCustomerDelete = UserRoles.SalesCustomerDelete,
        PurchasingCardFileDelete = UserRoles.PurchasingCardFileDelete,
    }

    /// <summary>
    /// Operation permission check: an operation is allowed for a super administrator or a signed-in user who
    /// holds the role of the operation.
    /// </summary>
    public static class Authority
    {
        public static bool IsOperationAllowed(AuthorityOperations operation)
        {
            var user = DependencyLocatorBase.Resolve<SecurityManager>()?.CurrentUser;
            if (user == null)
                return false;
            return user.IsSuperAdmin || (user.Roles?.Contains((UserRoles)(long)operation) ?? false);
        }
    }
}
