/*
 * Lists freight classes. Each member ties one class number to its Name, Description and CustomCode
 * text.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    public enum FreightClass
    {
        /// <summary>
        /// None is zero with empty texts, so an unset field names no class.
        /// </summary>
        [Name("")]
        [Description("")]
        None = 0,

        /// <summary>
        /// The integer is an ordinal from 1 to 18, not the class number: Class50 is 1, while its
        /// texts read "50".
        /// </summary>
        [Name("50")]
        [Description("50")]
        [CustomCode("50")]
        Class50 = 1,

        [Name("55")]
        [Description("55")]
        [CustomCode("55")]
        Class55 = 2,

        [Name("60")]
        [Description("60")]
        [CustomCode("60")]
        Class60 = 3,

        [Name("65")]
        [Description("65")]
        [CustomCode("65")]
        Class65 = 4,

        [Name("70")]
        [Description("70")]
        [CustomCode("70")]
        Class70 = 5,

        /// <summary>
        /// For fractional classes the member name spells the point as Point5, as Class77Point5 = 6
        /// with text "77.5" shows.
        /// </summary>
        [Name("77.5")]
        [Description("77.5")]
        [CustomCode("77.5")]
        Class77Point5 = 6,

        [Name("85")]
        [Description("85")]
        [CustomCode("85")]
        Class85 = 7,

        [Name("92.5")]
        [Description("92.5")]
        [CustomCode("92.5")]
        Class92Point5 = 8,

        [Name("100")]
        [Description("100")]
        [CustomCode("100")]
        Class100 = 9,

        [Name("110")]
        [Description("110")]
        [CustomCode("110")]
        Class110 = 10,

        [Name("125")]
        [Description("125")]
        [CustomCode("125")]
        Class125 = 11,

        [Name("150")]
        [Description("150")]
        [CustomCode("150")]
        Class150 = 12,

        [Name("175")]
        [Description("175")]
        [CustomCode("175")]
        Class175 = 13,

        [Name("200")]
        [Description("200")]
        [CustomCode("200")]
        Class200 = 14,

        [Name("250")]
        [Description("250")]
        [CustomCode("250")]
        Class250 = 15,

        [Name("300")]
        [Description("300")]
        [CustomCode("300")]
        Class300 = 16,

        [Name("400")]
        [Description("400")]
        [CustomCode("400")]
        Class400 = 17,

        /// <summary>
        /// Class500 = 18 is both the highest class and the last ordinal.
        /// </summary>
        [Name("500")]
        [Description("500")]
        [CustomCode("500")]
        Class500 = 18
    }
}
