/*
 * Schedule item row with quantity, description, unit, stage amount, availability, and the
 * customers and orders it relates to.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common
{
    public class ScheduleItemDto : NameDto, IUnitOfMeasured
    {
        public decimal Qty { get; set; }
        public string ItemDescription { get; set; }

        /// <summary>
        /// The id is hidden from JSON; the client gets the unit through the UnitOfMeasure object
        /// instead.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public int StageAmount { get; set; }

        public InventoryAvailabilityType InventoryAvailability { get; set; }

        public IList<NameDto> Customers { get; set; }

        public IList<NameDto> Orders { get; set; }
    }
}
