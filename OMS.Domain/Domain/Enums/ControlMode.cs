/*
 * Control modes; the explicit values 2 to 4 follow the implicit 0 and 1.
 */
namespace OMS.Domain.Enums;

public enum ControlMode
{
    Default,
    Touch,
    Edit = 2,
    Add = 3,
    View = 4,
}
