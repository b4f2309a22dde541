/*
 * A route print plan: a total document count and one line per document type, with source count,
 * copies, document count and a CanToggle flag. Lines starts as an empty list.
 */
using OMS.Shared.Common.Enums.ShipOrders;
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRoutePrintPlanDto
    {
        public int TotalDocuments { get; set; }
        public IList<ShippingRoutePrintPlanLineDto> Lines { get; set; } = new List<ShippingRoutePrintPlanLineDto>();
    }

    public class ShippingRoutePrintPlanLineDto
    {
        public ShippingRoutePrintDocumentType DocumentType { get; set; }
        public int SourceCount { get; set; }
        public int Copies { get; set; }
        public int DocumentCount { get; set; }
        public bool CanToggle { get; set; }
    }
}
