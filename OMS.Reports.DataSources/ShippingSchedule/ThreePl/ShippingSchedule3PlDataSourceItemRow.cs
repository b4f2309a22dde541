/*
 * One line of a third-party logistics shipping schedule: order identifiers and type, customer and
 * destination warehouse, a single item with its quantity and notes, and a flat ship-to address.
 * The class and all properties carry the DevExpress object-binding highlight attributes and
 * contain no logic.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShippingSchedule.ThreePl
{
    [HighlightedClass]
    public class ShippingSchedule3PlDataSourceItemRow
    {
        [HighlightedMember]
        public string OrderType { get; set; }
        [HighlightedMember]
        public string OrderNumber { get; set; }
        [HighlightedMember]
        public string ShipOrderNumber { get; set; }
        [HighlightedMember]
        public string Customer { get; set; }
        [HighlightedMember]
        public string DestinationWarehouse { get; set; }
        [HighlightedMember]
        public string ItemNumber { get; set; }
        [HighlightedMember]
        public string ItemDescription { get; set; }
        /// <summary>
        /// Quantity is the only numeric field; as a nullable decimal it may be fractional or
        /// absent.
        /// </summary>
        [HighlightedMember]
        public decimal? Quantity { get; set; }
        [HighlightedMember]
        public string OrderNotes { get; set; }
        [HighlightedMember]
        public string ShipToName { get; set; }
        [HighlightedMember]
        public string Address1 { get; set; }
        [HighlightedMember]
        public string Address2 { get; set; }
        [HighlightedMember]
        public string City { get; set; }
        [HighlightedMember]
        public string State { get; set; }
        [HighlightedMember]
        public string Zip { get; set; }
        [HighlightedMember]
        public string Country { get; set; }
        [HighlightedMember]
        public string Phone { get; set; }
        [HighlightedMember]
        public string Phone2 { get; set; }
    }
}
