/*
 * Chooses today or yesterday as a day range, with Today at zero.
 */
namespace OMS.Shared.Common.Enums;

public enum DaysRangeEnum
{
    Today = 0,
    Yesterday = 1,
}
