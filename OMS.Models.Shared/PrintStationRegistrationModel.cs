/*
 * Carries the station id and name used in a registration.
 */
using System;

namespace OMS.Models.Shared
{
    public class PrintStationRegistrationModel
    {
        public Guid PrintStationId { get; set; }
        public string Name { get; set; }
    }
}
