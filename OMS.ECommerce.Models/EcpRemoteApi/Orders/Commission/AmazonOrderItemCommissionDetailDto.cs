/*
 * Holds one Amazon order item's fees, charges, taxes and refunds as decimal properties, each
 * tagged with three attributes for code that reads them: a display position, a commission category
 * with a numeric group, and a Description label. The 24 properties use positions 0 through 23,
 * each exactly once, so their declaration order differs from their display order. Groups follow
 * position in blocks: group 0 covers positions 0 to 6, group 1 covers 7 to 12, and group 4 covers
 * 13 to 23. Only group 0 entries have a category other than None.
 */
using OMS.ECommerce.Models.Attributes;
using OMS.ECommerce.Models.Enums;
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission
{
    /// <summary>
    /// Per-item fee and charge breakdown. OrderAttribute sets display order. The commission-type
    /// attribute assigns a category and a numeric group.
    /// </summary>
    public class AmazonOrderItemCommissionDetailDto
    {
        /// <summary>
        /// This takes order 13 and the next property order 14, so each has its own place
        /// before the refund block.
        /// </summary>
        [OrderAttribute(13)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Tax Amount")]
        public decimal? TaxAmount { get; set; }

        /// <summary>
        /// Because this is nullable, null can stand apart from a real zero, which the non-nullable
        /// properties cannot express.
        /// </summary>
        [OrderAttribute(14)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Amount Tax Charge Back")]
        public decimal? AmountTaxChargeBack { get; set; }

        /// <summary>
        /// This is a separate entry from RefundShipping at position 22, and each has its own label.
        /// </summary>
        [OrderAttribute(15)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Refund Shipping Price")]
        public decimal? RefundShippingPrice { get; set; }

        /// <summary>
        /// Only these three Amazon amounts and TaxAmount-style refunds are nullable; the rest
        /// default to zero.
        /// </summary>
        [OrderAttribute(7)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 1)]
        [Description("Gift Wrap Price")]
        public decimal GiftWrapPrice { get; set; }

        /// <summary>
        /// This sits at position 16 in group 4, not beside GiftWrapPrice at 7. Group follows the
        /// position block, not the name.
        /// </summary>
        [OrderAttribute(16)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Gift Wrap Charge Back")]
        public decimal GiftWrapChargeBack { get; set; }

        /// <summary>
        /// Position 8 puts this directly after GiftWrapPrice, and both are in group 1.
        /// </summary>
        [OrderAttribute(8)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 1)]
        [Description("Gift Wrap Tax")]
        public decimal GiftWrapTax { get; set; }

        /// <summary>
        /// Position 6 closes the group 0 block. ShippingCharge shares group 0 with the Commission
        /// and ShippingCost entries, so only the category tells these apart.
        /// </summary>
        [OrderAttribute(6)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.ShippingCharge, 0)]
        [Description("Shipping Price")]
        public decimal ShippingPrice { get; set; }

        /// <summary>
        /// Position 18 places this after ShippingTax at 17, although it is declared before it.
        /// </summary>
        [OrderAttribute(18)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Shipping Charge Back")]
        public decimal ShippingChargeBack { get; set; }

        /// <summary>
        /// Position 5 falls between PromotionDiscount at 4 and ShippingPrice at 6.
        /// </summary>
        [OrderAttribute(5)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.ShippingCharge, 0)]
        [Description("Shipping Discount")]
        public decimal ShippingDiscount { get; set; }

        /// <summary>
        /// Despite its name, this has category None and group 4, not ShippingCharge.
        /// </summary>
        [OrderAttribute(17)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Shipping Tax")]
        public decimal ShippingTax { get; set; }

        /// <summary>
        /// Position 4 is the first ShippingCharge entry, directly after the ShippingCost block at
        /// positions 1 to 3.
        /// </summary>
        [OrderAttribute(4)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.ShippingCharge, 0)]
        [Description("Promotion Discount")]
        public decimal PromotionDiscount { get; set; }

        /// <summary>
        /// The three fulfillment fees in this block are grouped as ShippingCost, while the shipping
        /// price, discount and promotion are grouped as ShippingCharge.
        /// </summary>
        [OrderAttribute(2)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.ShippingCost, 0)]
        [Description("Order Fulfillment Fee")]
        public decimal OrderFulfillmentFee { get; set; }

        /// <summary>
        /// Position 1 makes this the first entry after the commission fee, although it is declared
        /// after OrderFulfillmentFee.
        /// </summary>
        [OrderAttribute(1)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.ShippingCost, 0)]
        [Description("Fulfillment Fee")]
        public decimal FulfillmentFee { get; set; }

        /// <summary>
        /// Position 3 ends the ShippingCost block.
        /// </summary>
        [OrderAttribute(3)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.ShippingCost, 0)]
        [Description("Weight Based Fee")]
        public decimal WeightBasedFee { get; set; }

        /// <summary>
        /// Order 0 puts the commission fee first; it is the only Commission-type entry.
        /// </summary>
        [OrderAttribute(0)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.Commission, 0)]
        [Description("Commission Fee")]
        public decimal CommissionFee { get; set; }

        /// <summary>
        /// The property is spelled RefundCommisionFee, while its description says Refund Commission
        /// Fee.
        /// </summary>
        [OrderAttribute(19)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Refund Commission Fee")]
        public decimal RefundCommisionFee { get; set; }

        /// <summary>
        /// The two closing fees at positions 9 and 12 are split by the fees at 10 and 11, all four
        /// in group 1.
        /// </summary>
        [OrderAttribute(9)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 1)]
        [Description("Fixed Closing Fee")]
        public decimal FixedClosingFee { get; set; }

        [OrderAttribute(10)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 1)]
        [Description("Get Paid Faster Fee")]
        public decimal GetPaidFasterFee { get; set; }

        [OrderAttribute(11)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 1)]
        [Description("Sales Tax Collection Fee")]
        public decimal SalesTaxCollectionFee { get; set; }

        /// <summary>
        /// Position 12 is the last in group 1; TaxAmount at 13 starts group 4.
        /// </summary>
        [OrderAttribute(12)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 1)]
        [Description("Variable Closing Fee")]
        public decimal VariableClosingFee { get; set; }

        /// <summary>
        /// Unlike TaxAmount, this is non-nullable, so an unset value reads as 0.
        /// </summary>
        [OrderAttribute(20)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Refund Tax")]
        public decimal RefundTax { get; set; }

        [OrderAttribute(21)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Refund Amount")]
        public decimal RefundAmount { get; set; }

        /// <summary>
        /// This is separate from RefundShippingPrice at position 15.
        /// </summary>
        [OrderAttribute(22)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Refund Shipping")]
        public decimal RefundShipping { get; set; }

        /// <summary>
        /// Position 23 is the highest, so this shows last. It is a separate entry from
        /// RefundCommisionFee at 19.
        /// </summary>
        [OrderAttribute(23)]
        [ECommerceChannelCommissionType(ECommerceChannelCommissionType.None, 4)]
        [Description("Refund Commission")]
        public decimal RefundCommision { get; set; }
    }
}
