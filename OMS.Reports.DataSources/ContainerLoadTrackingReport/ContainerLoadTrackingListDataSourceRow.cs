/*
 * Feeds a container load tracking list report. A container row holds the report date, the list of
 * item rows, the visible column names and a switch for showing items. Each item row flattens one
 * container shipment, and optionally one item on it, into cost totals, ports, warehouse, dates,
 * size and status. Every public property is marked with a DevExpress highlight attribute, and
 * neither class contains logic.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ContainerLoadTrackingReport
{
    [HighlightedClass]
    public class ContainerLoadTrackingListDataSourceItemRow
    {
        [HighlightedMember]
        public long? Id { get; set; }

        [HighlightedMember]
        public string ReferenceNumber { get; set; }

        [HighlightedMember]
        public string BookingNumber { get; set; }

        [HighlightedMember]
        public string ContainerNumber { get; set; }

        [HighlightedMember]
        public string Forwarder { get; set; }

        [HighlightedMember]
        public string Shipper { get; set; }

        /// <summary>
        /// Vendors and brands are single strings, so several names arrive already joined.
        /// </summary>
        [HighlightedMember]
        public string Vendors { get; set; }

        [HighlightedMember]
        public string PurchaseOrderNumber { get; set; }

        [HighlightedMember]
        public string ItemName { get; set; }

        [HighlightedMember]
        public string Brands { get; set; }

        /// <summary>
        /// The three container totals are non-nullable, so an unset total shows as 0. The per-item
        /// cost fields below are nullable and can stay blank.
        /// </summary>
        [HighlightedMember]
        public decimal TotalLandedCost { get; set; }

        [HighlightedMember]
        public decimal TotalCost { get; set; }

        [HighlightedMember]
        public decimal TotalCogs { get; set; }

        [HighlightedMember]
        public string ItemDescription { get; set; }

        /// <summary>
        /// Nullable because a row may describe a container with no item line.
        /// </summary>
        [HighlightedMember]
        public decimal? ItemShipmentQty { get; set; }

        [HighlightedMember]
        public decimal? ItemCogsAmount { get; set; }

        [HighlightedMember]
        public decimal? ItemLandedCost { get; set; }

        [HighlightedMember]
        public decimal? ItemAmount { get; set; }

        [HighlightedMember]
        public string ExportPort { get; set; }

        [HighlightedMember]
        public string ImportPort { get; set; }

        [HighlightedMember]
        public string WarehouseName { get; set; }

        /// <summary>
        /// Departure, estimated arrival and scheduled delivery are each nullable and independent,
        /// and no ordering between them is enforced here.
        /// </summary>
        [HighlightedMember]
        public DateTime? DepartureDate { get; set; }

        [HighlightedMember]
        public DateTime? EstArrivalDate { get; set; }

        [HighlightedMember]
        public DateTime? ScheduledDeliveryDate { get; set; }

        [HighlightedMember]
        public string ContainerSize { get; set; }

        [HighlightedMember]
        public string Status { get; set; }
    }

    [HighlightedClass]
    public class ContainerLoadTrackingListDataSourceRow
    {
        /// <summary>
        /// Non-nullable, so if it is never assigned it holds DateTime.MinValue rather than the
        /// current time.
        /// </summary>
        [HighlightedMember]
        public DateTime CurrentDate { get; set; }

        [HighlightedMember]
        public IList<ContainerLoadTrackingListDataSourceItemRow> Items { get; set; }

        /// <summary>
        /// Names of the columns to display. It may be null if never assigned.
        /// </summary>
        [HighlightedMember]
        public IList<string> VisibleColumns { get; set; }

        /// <summary>
        /// Defaults to false, so item lines are off unless the caller turns them on.
        /// </summary>
        [HighlightedMember]
        public bool ShowItems { get; set; }
    }
}
