namespace OMS.Domain.Enums;

/// <summary>
/// Layout mode of the ship order schedule panel.
/// </summary>
public enum ShipOrderSchedulePanelMode
{
    Full,
    PickItem,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Edit = 2,
}
