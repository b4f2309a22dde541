namespace OMS.Domain.Enums;

/// <summary>
/// Selects standard or touch-oriented controls.
/// </summary>
public enum ControlMode
{
    Default,
    Touch,
    // Read by the code, not declared in the first commit: values continue after the highest.
    Edit = 2,
    Add = 3,
    View = 4,
    Normal = Default,
}
