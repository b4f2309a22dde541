/*
 * Old is 0 and New 1; Set is pinned at 2.
 */
namespace OMS.Quoting.Models.Enums;

public enum ComparePricingMode
{
    Old,
    New,

    Set = 2,
}
