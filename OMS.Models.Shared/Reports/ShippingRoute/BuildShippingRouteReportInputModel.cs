/*
 * Input for a shipping route report. It holds the route itself, the order ids from IdsModel,
 * reverse and configurable-print switches, manifest flags, stop number suppression, copies and
 * stop indexes.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder.Route;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.ShippingRoute
{
    public class BuildShippingRouteReportInputModel : IdsModel
    {
        public ShippingRouteDto Model { get; set; }
        public bool IsReverse { get; set; }
        public bool IsConfigurablePrint { get; set; }
        /// <summary>
        /// Used together with IsConfigurablePrint; the list is null until set.
        /// </summary>
        public IList<long> ConfigurablePrintOrderIds { get; set; }
        public bool PrintShippingManifest { get; set; }
        public bool PrintManifestOnly { get; set; }
        public bool SkipShippingManifest { get; set; }
        public bool SuppressRouteStopNumbers { get; set; }
        public int? NumberOfCopies { get; set; }
        /// <summary>
        /// Decimals rather than ints, so stop indexes can hold fractional values.
        /// </summary>
        public IList<decimal> StopIndexes { get; set; }
        public bool PackingSlipsOnly { get; set; }
    }
}
