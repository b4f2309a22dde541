/*
 * Describes one shipping plan entry: whether it is new, the order and ship order, customer, zone,
 * truck type, driver, date and a nullable decimal StopName.
 */
using System;
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Driver;

namespace OMS.Schedule.Shipping.Models
{
    public class ShippingPlanModel : IdModel
    {
        public bool IsNew { get; set; }
        public NameModel? Order { get; set; }
        public NameModel? ShipOrder { get; set; }
        public string? CustomerName { get; set; }
        public NameDto? ShippingZone { get; set; }
        public NameDto? TruckType { get; set; }
        public DriverListDto? Driver { get; set; }
        public DateTime Date { get; set; }
        public decimal? StopName { get; set; }
    }
}
