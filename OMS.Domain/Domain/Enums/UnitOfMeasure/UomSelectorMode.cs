/*
 * Unit-of-measure selector modes, with None at 0 and the last two values pinned at 2 and 3.
 */
namespace OMS.Domain.Enums.UnitOfMeasure;

public enum UomSelectorMode
{
    None,
    AddNew,
    GeneralMode = 2,
    CustomUnitOfMeasureMode = 3,
}
