/*
 * Chooses how carrier content is split across ship orders, sale orders or packages, with None as
 * 0. Each member has the same text in its Name and Description attributes, so either lookup gives
 * the same label.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum CarrierSplitOutputMode
    {
        [Attributes.Name("None"), Description("None")]
        None = 0,
        [Attributes.Name("Split Ship Orders"), Description("Split Ship Orders")]
        SplitShipOrders = 1,
        [Attributes.Name("Split Sale Orders"), Description("Split Sale Orders")]
        SplitSaleOrders = 2,
        [Attributes.Name("Split Carrier Content"), Description("Split Carrier Content")]
        SplitCarrierContent = 3,
        [Attributes.Name("Carrier Content Accross Multiple Packages"), Description("Carrier Content Accross Multiple Packages")]
        CarrierContentAccrossMultiplePackages = 4
    }
}
