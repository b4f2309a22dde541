/*
 * Records whether a document's tag was set on the document itself (0) or carried forward from an
 * upstream document (1).
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum DocumentTagAssignmentSource
{
    [Name("Manual")]
    [Description("Assigned on the document itself")]
    Manual = 0,

    [Name("Carried Forward")]
    [Description("Applied from an upstream document")]
    CarriedForward = 1,
}
