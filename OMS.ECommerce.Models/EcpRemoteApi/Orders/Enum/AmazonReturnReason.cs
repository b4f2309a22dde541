/*
 * Return reasons whose Description attributes hold the upper-case text codes. ApparelStyle is
 * pinned to 1 and every later member counts up from it, so their order fixes their numbers.
 */
using System;
using System.ComponentModel;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Enum
{
    public enum AmazonReturnReason
    {
        /// <summary>
        /// The only member with no Description attribute.
        /// </summary>
        None = 0,
        [Description("APPAREL_STYLE")]
        ApparelStyle = 1,
        /// <summary>
        /// Value 2, continuing from the explicit 1 above; inserting a member anywhere below
        /// ApparelStyle shifts every later number.
        /// </summary>
        [Description("APPAREL_TOO_LARGE")]
        ApparelTooLarge,
        [Description("APPAREL_TOO_SMALL")]
        ApparelTooSmall,
        [Description("DAMAGED_BY_CARRIER")]
        DamagedByCarrier,
        [Description("DAMAGED_BY_FC")]
        DamagedByFc,
        [Description("DEFECTIVE")]
        Defective,
        [Description("DID_NOT_LIKE_COLOR")]
        DidNotLikeColor,
        [Description("DID_NOT_LIKE_FABRIC")]
        DidNotLikeFabric,
        [Description("EXTRA_ITEM")]
        ExtraItem,
        [Description("FOUND_BETTER_PRICE")]
        FoundBetterPrice,
        [Description("MISSED_ESTIMATED_DELIVERY")]
        MissedEstimatedDelivery,
        [Description("MISSING_PARTS")]
        MissingParts,
        [Description("NEVER_ARRIVED")]
        NeverArrived,
        [Description("NO_REASON_GIVEN")]
        NoReasonGiven,
        [Description("NOT_AS_DESCRIBED")]
        NotAsDescribed,
        [Description("NOT_COMPATIBLE")]
        NotCompatible,
        [Description("ORDERED_WRONG_ITEM")]
        OrderedWrongItem,
        [Description("QUALITY_UNACCEPTABLE")]
        QualityUnacceptable,
        /// <summary>
        /// The member name splits the word differently from its Description, which keeps the exact
        /// code text.
        /// </summary>
        [Description("SWITCHEROO")]
        SwitchEroo,
        [Description("UNAUTHORIZED_PURCHASE")]
        UnauthorizedPurchase,
        [Description("UNDELIVERABLE_REFUSED")]
        UndeliverableRefused,
        [Description("UNDELIVERABLE_UNKNOWN")]
        UndeliverableUnknown,
        /// <summary>
        /// The last member; counting up from ApparelStyle = 1, UnwantedItem is 23.
        /// </summary>
        [Description("UNWANTED_ITEM")]
        UnwantedItem,
    }
}
