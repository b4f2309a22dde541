/*
 * One day of the route summary, with a date marked SkipUtcConversion, route numbers and truck
 * types. The JSON-ignored strings hold raw route ids, numbers and truck types, and nothing here
 * converts them into the lists.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using System;

using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRouteSummaryItemDto
    {
        [SkipUtcConversion]
        public DateTime RouteDate { get; set; }
        public IList<NameDto> RouteNumbers { get; set; }
        public IList<string> TruckTypes { get; set; }

        [JsonIgnore]
        public string RouteIdsString { get; set; }

        [JsonIgnore]
        public string RouteNumbersString { get; set; }

        [JsonIgnore]
        public string TruckTypesString { get; set; }
    }
}
