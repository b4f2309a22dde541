/*
 * Check-stock label sizes: 0 is four by three inches and 1 is six by four.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum CheckStockLabelSize
{
    [Description("4.00\" x 3.00\"")]
    Size40X30 = 0,
    
    [Description("6.00\" x 4.00\"")]
    Size60X40 = 1,
}
