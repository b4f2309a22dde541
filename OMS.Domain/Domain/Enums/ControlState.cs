/*
 * Control display states with hand-set values, leaving gaps after 0 and after 10.
 */
namespace OMS.Domain.Enums;

public enum ControlState
{
    Full = 0,
    Minimum = 10,

    Style = 14,
    Window = 15,
    Compact = 16,
    Open = 17,
    Normal = 18,
}
