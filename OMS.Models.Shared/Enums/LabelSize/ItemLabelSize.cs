/*
 * Item label sizes. Values 0 to 20 are inch dimensions, many in pairs that swap width and height,
 * such as 1 (2.20 x 1.00) and 2 (1.00 x 2.20). From 23 upward the values are named formats whose
 * Descriptions repeat the member name. Every number is explicit, so inserting or reordering
 * members leaves existing values unchanged.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.LabelSize;

public enum ItemLabelSize
{
    [Description("2.20\" x 2.20\"")]
    Size22x22 = 0,
    
    [Description("2.20\" x 1.00\"")]
    Size22x10 = 1,

    [Description("1.00\" x 2.20\"")]
    Size10x22 = 2,
    
    [Description("1.00\" x 1.50\"")]
    Size10x15 = 3,
    
    [Description("1.50\" x 1.00\"")]
    Size15x10 = 4,
    
    [Description("1.45\" x 0.95\"")]
    Size145x095 = 5,
    
    [Description("0.95\" x 1.45\"")]
    Size095x145 = 6,
    
    [Description("0.96\" x 1.25\"")]
    Size096x125 = 7,

    [Description("1.25\" x 0.96\"")]
    Size125x096 = 8,
    
    [Description("1.00\" x 1.25\"")]
    Size10x125 = 9,
    
    [Description("1.25\" x 1.00\"")]
    Size125x10 = 10,
    
    [Description("1.14\" x 1.25\"")]
    Size114x125 = 11,
    
    [Description("1.25\" x 1.14\"")]
    Size125x114 = 12,
    
    [Description("1.75\" x 1.00\"")]
    Size175x10 = 13,
    
    [Description("2.25\" x 1.25\"")]
    Size225x125 = 14,
    
    [Description("6.00\" x 4.00\"")]
    Size60x40 = 15,
    
    /// <summary>
    /// Shares its Description with Size225x125 (14), so the display text alone cannot tell these
    /// two apart; compare by value instead.
    /// </summary>
    [Description("2.25\" x 1.25\"")]
    Size225x125Company = 16,
    
    [Description("1.50\" x 1.00\" with Brand / MP#")]
    Size15x10WithBrand = 17,
    
    [Description("2.25\" x 1.25\" Alternate")]
    Size225x125Alternate = 18,

    [Description("4.00\" x 6.00\"")]
    Size40x60 = 19,
    
    [Description("4.00\" x 2.00\"")]
    Size40x20 = 20,

    /// <summary>
    /// Numbering jumps from 20 to 23 and then to 37, so values 21, 22 and 24 to 36 are not defined
    /// here.
    /// </summary>
    [Description("M")]
    M = 23,
    /// <summary>
    /// The leading underscore is needed because a C# identifier cannot start with a digit.
    /// </summary>
    [Description("50 By 20 MM")]
    _50By20MM = 37,
    [Description("Custom")]
    Custom = 38,
    [Description("Large")]
    Large = 39,
    [Description("Medium")]
    Medium = 40,
    [Description("Small")]
    Small = 41,
    [Description("Xl1000")]
    Xl1000 = 42,
    [Description("Xl500")]
    Xl500 = 43,
    [Description("Zek100mm")]
    Zek100mm = 44,
    [Description("Zek150mm")]
    Zek150mm = 45,
    [Description("Zek200mm")]
    Zek200mm = 46,
    [Description("Zek250mm")]
    Zek250mm = 47,
    [Description("Zek300mm")]
    Zek300mm = 48,
    [Description("Zek Pbn100mm")]
    ZekPbn100mm = 49,
    [Description("Zek Pbn150mm")]
    ZekPbn150mm = 50,
    [Description("Zek Pbn200mm")]
    ZekPbn200mm = 51,
    [Description("Zek Pbn250mm")]
    ZekPbn250mm = 52,
}
