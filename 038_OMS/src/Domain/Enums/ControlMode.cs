namespace OMS.Domain.Enums;

/// <summary>
/// Selects standard or touch-oriented controls.
/// </summary>
public enum ControlMode
{
    Default,
    Touch,
}
