/*
 * Pairs a business object type with a user role, both set at construction, as one rule for viewing
 * item cost.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Item.DetailedPanels.Models
{
    public class ViewItemCostPermissionRule
    {
        public BusinessObjectType BusinessObjectType { get; set; }
        public UserRoles Role { get; set; }
        public ViewItemCostPermissionRule(BusinessObjectType businessObjectType, UserRoles role)
        {
            BusinessObjectType = businessObjectType;
            Role = role;
        }
    }
}
