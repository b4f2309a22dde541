/*
 * Price plan tiers labeled by Name attributes, with None as 0 and an empty name.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    public enum PricePlanTypes
    {
        [Name("")]
        None = 0,
        [Name("Basic")]
        Basic = 1,
        [Name("Advanced")]
        Advanced = 2,
        /// <summary>
        /// Enterprise is 10, so the values 3 through 9 have no member.
        /// </summary>
        [Name("Enterprise")]
        Enterprise = 10
    }
}
