/*
 * Unit kinds None, Single and Twin, numbered 0 to 2.
 */
namespace OMS.Shared.Common.Enums.Measurements;

public enum UnitType
{
    None = 0, 
    Single = 1, 
    Twin = 2
}
