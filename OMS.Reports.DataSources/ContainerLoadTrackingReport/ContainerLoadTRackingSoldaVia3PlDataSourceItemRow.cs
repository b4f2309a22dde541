/*
 * One flat row for container load tracking, covering a sold order line. It holds the order and
 * customer numbers, product and quantity, ship-to address parts, order date, customer
 * purchase-order number, container number and two unit fields. Every public property is marked
 * with a DevExpress highlight attribute.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ContainerLoadTrackingReport
{
    [HighlightedClass]
    public class ContainerLoadTRackingSoldaVia3PlDataSourceItemRow
    {
        [HighlightedMember]
        public long? Id { get; set; }

        [HighlightedMember]
        public string OrderNumber { get; set; }

        [HighlightedMember]
        public string ProductId { get; set; }

        /// <summary>
        /// Nullable, so an unknown quantity prints blank instead of 0. Which of the two unit fields
        /// below it is measured in is not set by this class.
        /// </summary>
        [HighlightedMember]
        public decimal? Qty { get; set; }

        [HighlightedMember]
        public string CustomerNumber { get; set; }

        [HighlightedMember]
        public string ShippingMethod { get; set; }

        [HighlightedMember]
        public string ShipToName { get; set; }

        /// <summary>
        /// The address is split into street, city, state and zip so each can be placed in its own
        /// field.
        /// </summary>
        [HighlightedMember]
        public string ShipToAddress { get; set; }

        [HighlightedMember]
        public string ShipToCity { get; set; }

        [HighlightedMember]
        public string ShipToState { get; set; }

        [HighlightedMember]
        public string ShipToZip { get; set; }

        [HighlightedMember]
        public DateTime? OrderDate { get; set; }

        [HighlightedMember]
        public string CustomerPoNumber { get; set; }

        [HighlightedMember]
        public string ContainerNumber { get; set; }

        [HighlightedMember]
        public string Uom { get; set; }

        /// <summary>
        /// Held next to the plain unit field as a second unit string. The row does no conversion
        /// between the two.
        /// </summary>
        [HighlightedMember]
        public string DstUom { get; set; }
    }
}
