/*
 * Adds a reserved quantity and a date to a performer.
 */
using OMS.Models.Shared.Performer;
using System;

namespace OMS.Models.Schedule.Common
{
    public class PerformerInfoDto : PerformerDto
    {
        public decimal ReservedQty { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Copies only Id, Name, Capacity and Type, so the copy's ReservedQty is zero and its Date
        /// is DateTime.MinValue.
        /// </summary>
        public PerformerInfoDto Clone()
        {
            return new PerformerInfoDto { Id = Id, Name = Name, Capacity = Capacity, Type = Type };
        }
    }
}
