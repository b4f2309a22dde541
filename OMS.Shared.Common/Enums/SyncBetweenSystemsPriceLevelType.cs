/*
 * Price levels for syncing between systems, numbered explicitly 0 to 5 with Description labels.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum SyncBetweenSystemsPriceLevelType
    {
        /// <summary>
        /// There is no None member, so the default value is PriceLevelA.
        /// </summary>
        [Description("Price Level A")]
        PriceLevelA = 0,
        [Description("Price Level B")]
        PriceLevelB = 1,
        [Description("Price Level C")]
        PriceLevelC = 2,
        [Description("Custom Price")]
        PriceLevelCustom = 3,
        [Description("List Cost")]
        ListCost = 4,
        [Description("Last Cost")]
        LastCost = 5
    }
}
