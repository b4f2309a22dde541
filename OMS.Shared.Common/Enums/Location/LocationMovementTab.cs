/*
 * Three movement tabs with implicit values 0 to 2.
 */
namespace OMS.Shared.Common.Enums.Location
{
    public enum LocationMovementTab
    {
        Movement,
        Replenishment,
        History
    }
}
