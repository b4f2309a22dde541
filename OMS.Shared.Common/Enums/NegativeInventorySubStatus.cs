/*
 * Marks inventory as negative or not, with StatusColor hex colors attached through the
 * NegativeAttrib alias.
 */
using System.ComponentModel;
using NegativeAttrib = OMS.Shared.Common.Attributes.StatusColorAttribute;

namespace OMS.Shared.Common.Enums;

public enum NegativeInventorySubStatus
{
    [Description("")]
    [NegativeAttrib("#757575")]
    None = 0,


    [Description("Negative")]
    [NegativeAttrib("#F44336")]
    Negative = 1
}
