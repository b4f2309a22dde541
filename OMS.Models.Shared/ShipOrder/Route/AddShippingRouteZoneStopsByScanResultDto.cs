/*
 * Result of a zone scan, made of the route, the count of added stops, and lists of skipped orders
 * and rejected documents.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class AddShippingRouteZoneStopsByScanResultDto : BaseDto
    {
        public ShippingRouteDto Route { get; set; }
        public int AddedCount { get; set; }

        /// <summary>
        /// Both lists start empty, so a result with nothing skipped or rejected holds empty lists
        /// rather than null.
        /// </summary>
        public IList<ZoneScanSkippedOrderDto> Skipped { get; set; } = new List<ZoneScanSkippedOrderDto>();

        public IList<AddRoutingDocumentRouteStopRejection> RejectedDocuments { get; set; } = new List<AddRoutingDocumentRouteStopRejection>();
    }
}
