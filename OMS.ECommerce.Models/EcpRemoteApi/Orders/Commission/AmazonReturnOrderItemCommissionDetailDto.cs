/*
 * Holds five decimal amounts that break down the commission on one returned Amazon order item.
 * Each amount carries an OrderAttribute index from 0 to 4 and a Description label, which any code
 * that reads those attributes can use.
 */
using OMS.ECommerce.Models.Attributes;
using OMS.ECommerce.Models.Enums;
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission
{
    public class AmazonReturnOrderItemCommissionDetailDto
    {
        [OrderAttribute(0)]
        [Description("Tax Amount")]
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// The label "Refund Tax" is different from the property name, and code that reads
        /// Description sees only the label.
        /// </summary>
        [OrderAttribute(1)]
        [Description("Refund Tax")]
        public decimal TaxAmountChargeBack { get; set; }

        [OrderAttribute(2)]
        [Description("Commission Amount")]
        public decimal CommissionAmount { get; set; }

        [OrderAttribute(3)]
        [Description("Commission Fee Amount")]
        public decimal CommissionFeeAmount { get; set; }

        [OrderAttribute(4)]
        [Description("Shipping Amount")]
        public decimal ShippingAmount { get; set; }
    }
}
