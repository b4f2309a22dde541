/*
 * Rounding targets for prices, each labeled by a Description attribute; None has an empty label.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum RoundupOption
    {
        [Description("")]
        None,
        [Description("0")]
        Cents0,
        [Description("9 cents")]
        Cents9,        
        [Description("49 cents")]
        Cents49,        
        [Description("99 cents")]
        Cents99,
        /// <summary>
        /// Values no longer follow the cent amounts: Cents25 is 5, Cents50 is 6 and Cents10 is 7,
        /// so comparing values does not order by amount.
        /// </summary>
        [Description("25 cents")]
        Cents25,        
        [Description("50 cents")]
        Cents50,
        [Description("10 cents")]
        Cents10,
    }   
}
