/*
 * Pairs a named marker with one availability flag and a list of per-bill-of-material availability
 * rows. Nothing in this class derives the flag from the list.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ProductionRequest;

namespace OMS.Models.Shared.Markers;

public class MarkerWithInventoryAvailabilityModel : NameDto
{
    public bool InventoryAvailable { get; set; }

    public IList<ProductionRequestInventoryAvailabilityBillOfMaterialInfo> InventoryAvailability { get; set; }
}
