/*
 * Payment receipt widths in millimetres, rising from 72 at value 0 to 84 at value 3 in 4 mm steps.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum PaymentReceiptSize
{
    [Description("72 mm")]
    Size72 = 0,
    
    [Description("76 mm")]
    Size76 = 1,
    
    [Description("80 mm")]
    Size80 = 2,
    
    [Description("84 mm")]
    Size84 = 3
}
