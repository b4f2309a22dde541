/*
 * Movement kinds with implicit values 0 to 2; None has empty Name and Description text.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Movement;

public enum MovementType
{
    [Name("")]
    [Description("")]
    None,
    [Name("Replenish")]
    [Description("Replenish")]
    Replenish,
    [Name("Movement")]
    [Description("Movement")]
    Movement,

}
