namespace OMS.Domain.Enums.UnitOfMeasure;

/// <summary>
/// Unit of measure selector mode.
/// </summary>
public enum UomSelectorMode
{
    None,
    AddNew,
    // Read by the code, not declared in the first commit: values continue after the highest.
    GeneralMode = 2,
    CustomUnitOfMeasureMode = 3,
}
