/*
 * Header texts and TableKey for the quote request list. It joins the request's number, customer,
 * date, urgency and status with its order's freight, weight and pallets, the bill, the carrier,
 * the ship-to address and the shipment numbers.
 */
namespace OMS.Shared.Common.Columns
{
    public class QuoteRequestListColumns
    {
        public const string TableKey = "QuoteRequests";

        public const string RequestNumber = "Request #";
        public const string CustomerType = "Customer Type";
        public const string CustomerName = "Customer Name";
        public const string Date = "Date";
        public const string OrderNumber = "Order #";
        public const string OrderFreightAmount = "Order Freight Amount";
        /// <summary>
        /// Qty's text is "Total Qty", not "Qty".
        /// </summary>
        public const string Qty = "Total Qty";
        public const string OrderPallets = "Order Pallets";
        public const string Urgent = "Urgent";
        /// <summary>
        /// Status and OrderStatus are separate columns; OrderStatus carries the order's status
        /// apart from the request's own Status.
        /// </summary>
        public const string Status = "Status";
        public const string OrderStatus = "Order Status";
        public const string ShippingDate = "Shipping Date";
        public const string BillNumber = "Bill #";
        public const string BillAmount = "Bill Amount";
        public const string CarrierName = "Carrier Name";
        public const string Address = "Address";
        public const string City = "City";
        public const string State = "State";
        public const string Zip = "Zip";
        public const string OrderWeight = "Order Weight";
        /// <summary>
        /// SCACNumber's text is "SCAC #".
        /// </summary>
        public const string SCACNumber = "SCAC #";
        public const string Brands = "Brands";
        public const string ShipOrderNumber = "Ship Order #";
        public const string TrackingNumber = "Tracking #";
        public const string PickupNumber = "Pickup #";
    }
}
