/*
 * Holds the table key "Shipment Load Tracking" and twenty column labels for the shipment list. The
 * key is the edit table's key without the trailing "Edit".
 */
namespace OMS.Shared.Common.Columns
{
    public static class SltListColumns
    {

        public const string TableKey = "Shipment Load Tracking";

        public const string ReferenceNumber = "Reference #";
        public const string BookingNumber = "Booking #";
        public const string ContainerNumber = "Container #";
        public const string Forwarder = "Forwarder";
        public const string Shipper = "Shipper";
        public const string Vendors = "Vendors";
        public const string PoNumber = "PO #";
        public const string Items = "Items";
        public const string Brands = "Brands";
        /// <summary>
        /// TotalCOGS, TotalLandedCost and TotalCost are three distinct labels.
        /// </summary>
        public const string TotalCOGS = "Total COGS";
        public const string TotalLandedCost = "Total Landed Cost";
        public const string TotalCost = "Total Cost";
        /// <summary>
        /// ExportPort and ImportPort use a lowercase "port", unlike the title-cased labels around
        /// them.
        /// </summary>
        public const string ExportPort = "Export port";
        public const string ImportPort = "Import port";
        public const string Store = "Store";
        public const string Departure = "Departure";
        public const string EstArrival = "Est. Arrival";
        public const string SchedDelivery = "Sched. Delivery";
        public const string ContainerSize = "Container Size";
        public const string Status = "Status";
    }
}
