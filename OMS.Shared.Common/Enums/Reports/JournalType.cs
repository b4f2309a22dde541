/*
 * Journal kinds for reports, numbered explicitly from COGS (0) to Liability (3).
 */
namespace OMS.Shared.Common.Enums.Reports
{
    public enum JournalType
    {
        COGS = 0,
        Adjustment = 1,
        LandedCost = 2,
        Liability = 3
    }
}
