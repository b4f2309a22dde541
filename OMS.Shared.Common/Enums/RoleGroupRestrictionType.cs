/*
 * Two ways a role group can restrict functionality; HideFunctionality is the default.
 */
namespace OMS.Shared.Common.Enums
{
    public enum RoleGroupRestrictionType
    {
        HideFunctionality,
        DisableFunctionality
    }
}
