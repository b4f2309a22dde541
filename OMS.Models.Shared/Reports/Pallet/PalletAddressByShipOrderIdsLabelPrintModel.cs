/*
 * Holds the same fields as BuildNotPrintedPalletLabelsModel: ship order ids, labels count,
 * optional size, optional route id and a route-saved flag.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.Pallet;

public class PalletAddressByShipOrderIdsLabelPrintModel
{
    public IList<long> ShipOrderIds { get; set; }
    public int LabelsCount { get; set; }
    public int? LabelSize { get; set; }
    public long? ShippingRouteId { get; set; }
    public bool IsRouteSaved { get; set; }
}
