/*
 * Request for pallet labels on a set of ship orders, with a count, an optional size and an
 * optional route. ShipOrderIds has no default and starts null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.Pallet
{
    public class BuildNotPrintedPalletLabelsModel
    {
        public IList<long> ShipOrderIds { get; set; }

        public int LabelsCount { get; set; }

        public int? LabelSize { get; set; }

        public long? ShippingRouteId { get; set; }

        public bool IsRouteSaved { get; set; }
    }
}
