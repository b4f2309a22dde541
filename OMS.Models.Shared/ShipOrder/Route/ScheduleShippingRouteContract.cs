/*
 * Request to schedule a route for a ship date and time, with the ConfirmWithMissingAddress flag.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ScheduleShippingRouteContract : BaseDto
    {
        public DateTime ScheduledShipDateTime { get; set; }
        public bool ConfirmWithMissingAddress { get; set; }
    }
}
