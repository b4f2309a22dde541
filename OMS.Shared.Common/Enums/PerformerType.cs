/*
 * Kinds of performer, each labeled by a Description attribute, numbered 0 to 2 in declaration
 * order.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum PerformerType
    {
        [Description("Employee")]
        Employee,
        [Description("Crew")]
        Crew,
        [Description("Machine")]
        Machine
    }
}
