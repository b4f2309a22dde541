/*
 * Describes a calendar appointment with an optional id, start and end times, an all-day flag,
 * texts, a location and an optional resource. Status, category and type are plain integers.
 */
using System;
namespace OMS.Models.Shared
{
    public class Appointment
    {
        public long? Id { get; set; }
        public bool AllDay { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Subject { get; set; }
        public int StatusId { get; set; }
        public int CategoryId { get; set; }
        public int Type { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// Nullable int, the same type as AppointmentsBaseResource.Id.
        /// </summary>
        public int? ResourceId { get; set; }
    }
}
