/*
 * Item receipt case label sizes: 0 is four by six inches and 1 is two by one.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum ItemReceiptCaseLabelSize
{
    [Description("4.00\" x 6.00\"")]
    Size40X60 = 0,
    
    [Description("2.00\" x 1.00\"")]
    Size20X10 = 1,
}
