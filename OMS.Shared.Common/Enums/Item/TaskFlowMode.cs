/*
 * Three task flow modes with fixed values 0 to 2.
 */
namespace OMS.Shared.Common.Enums.Item
{
    public enum TaskFlowMode
    {
        Individual = 0,
        CrossGroups = 1,

        OrderByOrder = 2,
    }
}
