/*
 * Carton label formats numbered 0 to 3; values 2 and 3 are the SSCC formats, and each member holds
 * its display text in a Description.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelType;

public enum CartonLabelType
{
    [Description("Type 1")]
    TypeOne = 0,
    
    [Description("Type 2")]
    TypeTwo = 1,
    
    [Description("SSCC Label")]
    Sscc = 2,

    [Description("Ssccii")]
    Ssccii = 3,
}
