/*
 * Kinds of log entry recorded when orders are split or carriers are set by carrier group; each
 * member has matching Name and Description text.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum CarrierSplitLogType
    {
        /// <summary>
        /// Values are implicit: None is 0 and the rest are 1 to 4, so inserting a member renumbers
        /// those after it.
        /// </summary>
        [Name("None")]
        [Description("None")]
        None,
        [Name("Order Split By Carrier Group")]
        [Description("Order Split By Carrier Group")]
        OrderSplitByCarrierGroup,
        [Name("Sale Order Created By Carrier Split")]
        [Description("Sale Order Created By Carrier Split")]
        SaleOrderCreatedByCarrierSplit,
        [Name("Carrier Set By Carrier Group")]
        [Description("Carrier Set By Carrier Group")]
        CarrierSetByCarrierGroup,
        [Name("Ship Order Created By Carrier Group Split")]
        [Description("Ship Order Created By Carrier Group Split")]
        ShipOrderCreatedByCarrierGroupSplit
    }
}
