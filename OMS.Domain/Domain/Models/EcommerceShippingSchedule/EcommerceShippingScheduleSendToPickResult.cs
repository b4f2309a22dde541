/*
 * Collects the outcome of a send-to-pick step: ship orders, pick order ids, multi-item quantity
 * order ids and three print and show flags.
 */
using System.Collections.Generic;
using OMS.Domain.Models.ShipOrders;


namespace OMS.Domain.Models.EcommerceShippingSchedule
{
    public class EcommerceShippingScheduleSendToPickResult
    {
        /// <summary>
        /// The constructor creates only ShipOrders as an empty list; PickOrderIds and
        /// MultiItemQtyOrderIds stay null until they are set.
        /// </summary>
        public EcommerceShippingScheduleSendToPickResult()
        {
            this.ShipOrders = new List<ShipOrderModel>();
        }

        public IList<ShipOrderModel> ShipOrders { get; set; }

        public IList<long> PickOrderIds { get; set; }

        public bool ShopPickOrderBeforePrint { get; set; }

        public bool PrintPackingSlip { get; set; }

        public bool PrintPickList { get; set; }

        public IList<long> MultiItemQtyOrderIds { get; set; }
    }
}
